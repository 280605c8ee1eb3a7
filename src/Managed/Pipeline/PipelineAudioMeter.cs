/*
 * Wraps a native audio meter. PCM frames go in through MeterFrame, and levels come back through
 * GetAudioLevels into Levels buffers that the caller allocates and owns. Reference counting and
 * release come from AudioMeterHandle, and the Levels storage comes from LevelsBuffer.
 */
using System;
using System.Runtime.InteropServices;

using Obratia.Dib;
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Net;

namespace Obratia.Managed.Pipeline
{
	public class PipelineAudioMeter : AudioMeterHandle
	{
		/// <summary>
		/// The base constructor adds its own reference, so the caller's reference to the native
		/// meter stays the caller's to release.
		/// </summary>
		unsafe internal PipelineAudioMeter( CPipelineAudioMeter* @internal ) : base( @internal ) { }

		/// <summary>
		/// Creates a meter; the wrapper holds the only reference.
		/// </summary>
		unsafe public PipelineAudioMeter() : this( Module1.AudioMeterCreate() ) { Module1.ObjectDestroy( (CObject*) Object ); }
	
		public class Levels : LevelsBuffer
		{
			unsafe public Levels()
			{
				bool constructed = false;
				try
				{
					value = (CPipelineAudioMeter.Levels*) Module1.@new( (uint) sizeof( CPipelineAudioMeter.Levels ) );
					// Sets the 16 floats after the leading int to float.MinValue; the last one
					// starts at byte 4 + 15*4 = 64. If allocation throws, value stays null and the
					// dispose in finally deletes nothing.
					for ( int x = 0; x < 16; x++ )
						*(float *) ((byte *) Value + 4 + (x * 4)) = float.MinValue;
					constructed = true;
				}
				finally { if ( !constructed ) base.Dispose( true ); }
			}
			
			unsafe public int Channels { get { return *(int *) (Value); } }
		}

		unsafe public void GetAudioLevels( Levels average, Levels peak )
		{
			// A null Levels becomes a null pointer, so a caller may request only the average
			// levels or only the peak levels.
			Module1.AudioMeterGetLevels( Object, average == null ? null : average.Value, peak == null ? null : peak.Value);
		}
		
		unsafe public Result MeterFrame( RtpAudioFrame frame )
		{
			return (Result) Module1.AudioMeterProcessFrame( Object, (CPipelinePcmAudioFrame *) frame.Object );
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
