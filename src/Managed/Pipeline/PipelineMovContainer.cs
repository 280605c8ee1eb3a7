/*
 * Specializes PipelineContainer for the native QuickTime movie container. It exposes the
 * container's track count as Channels, plus two static checks that ask native code whether an
 * audio or video format combination is accepted.
 */
using System;
using System.Runtime.InteropServices;

using Obratia;
using Obratia.Dib;
using Obratia.Managed;
using Obratia.Managed.Media;

namespace Obratia.Managed.Pipeline
{
	public class PipelineMovContainer : PipelineContainer
	{
		unsafe internal PipelineMovContainer( CPipelineMovContainer* @internal ) : base( (CPipelineContainer*) @internal ) { }

		/// <summary>
		/// Returns base.Object cast to the derived native type, so the track-count calls receive
		/// the pointer type they take.
		/// </summary>
		unsafe internal CPipelineMovContainer* Object { get { return  (CPipelineMovContainer*) base.Object; } }

		public override string Name { get { return "QuickTime";  } }
		public unsafe int Channels
		{
			set { Module1.MovContainerSetTrackCount( Object, value ); }
			get { return Module1.MovContainerGetTrackCount( Object ); }
		}
		
		/// <summary>
		/// Static, so callers can test a format before any container exists; the enum values reach
		/// native code as uint.
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		public static unsafe bool ContainerSupportsAudio( AudioFormat format, int channels, int rate )
		{
			return Module1.TimeBaseMatchesInts( (uint) format, channels, rate );
		}

		[return : MarshalAs(UnmanagedType.U1)]
		public static unsafe bool ContainerSupportsVideo( VideoFormat format, PipelinePresentation.Horizontal horizontal, PipelinePresentation.Vertical vertical, double rate )
		{
			return Module1.TimeBaseMatchesDouble( (uint) format, (uint) horizontal, (uint) vertical, rate );
		}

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
