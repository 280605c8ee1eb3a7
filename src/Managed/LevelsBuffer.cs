using System;
using System.Runtime.InteropServices;

using Obratia.Dib;

namespace Obratia.Managed
{
	/// <summary>
	/// Owns a native Levels buffer, which it frees with the native delete.
	/// </summary>
	public class LevelsBuffer : IDisposable
	{
		unsafe protected CPipelineAudioMeter.Levels* value;
			
		private void DisposeManaged(){ DisposeUnmanaged(); }
		
		/// <summary>
		/// Clearing the pointer prevents a second delete when Dispose and the finalizer both run.
		/// </summary>
		private unsafe void DisposeUnmanaged() { if( value != null ) Module1.delete( value ); value = null; }

		internal unsafe CPipelineAudioMeter.Levels* Value { get { return value; } }

		virtual protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if( disposing ) DisposeManaged();
			/** This branch is called automatically by the GC. It must not clean
			 * out -managed- resources ! Unmanaged only. */ 
			else DisposeUnmanaged();
		}
		
		~LevelsBuffer() { Dispose(false); }

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
	}
}
