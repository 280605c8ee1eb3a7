/*
 * Wraps a native reader on top of ReaderHandle's reference counting. The Dispose override runs its
 * empty managed cleanup first, and finally then guarantees the base release.
 */
using System.Runtime.InteropServices;

using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineReader : ReaderHandle
	{
		unsafe internal PipelineReader( CPipelineReader* @internal ) : base( @internal ) { }

		private void DisposeManaged() { }
		
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if ( disposing )
			{
				try { DisposeManaged(); }
				finally { base.Dispose( true ); }
			}
			else base.Dispose( false );
		}
	}
}
