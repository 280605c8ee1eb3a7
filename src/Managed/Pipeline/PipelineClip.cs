/*
 * Exposes a native pipeline clip to managed code. Setters convert strings and timecodes into
 * native arguments, and getters wrap returned native objects in new managed wrappers. The reading
 * methods forward a TimeCode and frame objects to native calls and cast the returned codes to
 * Result. Equality and hashing both go through the clip's Identifier, and ClipHandle holds and
 * releases the native reference.
 */
using System;
using System.Runtime.InteropServices;

using Obratia.Dib;
using Obratia.Managed.Media;
using Obratia.Managed.Net;

namespace Obratia.Managed.Pipeline
{
	public partial class PipelineClip : ClipHandle
	{
		/// <summary>
		/// The numbers are out of declaration order (Closing is 3, Failed is 5). Comparisons on
		/// State follow the numbers, so Closing &lt; Closed &lt; Failed.
		/// </summary>
		public enum ClipState
		{
			Waiting = 0,
			Opening = 1,
			Opened = 2,
			Failed = 5,
			Closed = 4,
			Closing = 3
		}

		public unsafe PipelineClip( CPipelineClip* @internal ) : base( @internal )	{ }

		public unsafe string Path
		{
			// The value becomes an Obratia.Managed.String, and that string's character pointer is
			// what PipelineClipGetNameByString receives. Path has no getter.
			set { Obratia.Managed.String str = Obratia.Managed.String.FromString( value ); Module1.PipelineClipGetNameByString( this.Object, Module1.StringGetSBytePointer( str.Object ) ) ; }
		}
		
		public unsafe string Tape
		{
			set { Obratia.Managed.String str = Obratia.Managed.String.FromString( value ); Module1.PipelineClipSetTitle( this.Object, Module1.StringGetSBytePointer( str.Object ) ) ; }
		}
		
		public unsafe PipelineFileNamingConvention NamingConvention
		{
			// The wrapper is built from the native pointer before ObjectDestroy releases that
			// pointer's reference. A null pointer is wrapped as it is, with no release.
			get { CPipelineFileNamingConvention* native = Module1.PipelineClipGetFileNamingConvention( this.Object ); PipelineFileNamingConvention convention = new PipelineFileNamingConvention( native ); if( native != null ) { Module1.ObjectDestroy((CObject*)native); native = null; } return convention; }
			set { Module1.PipelineClipSetFileNamingConvention( this.Object, value.Object ); }
		}
		
		public unsafe PipelineMetadata Metadata
		{
			get { CPipelineMetadata* native = Module1.PipelineClipGetMetadata( this.Object ); PipelineMetadata metadata = new PipelineMetadata( native ); Module1.ObjectDestroy((CObject*)native); return metadata; }
			set { Module1.PipelineClipSetMetadata( this.Object, value.Object ); }
		}
		public unsafe PipelinePresentation Presentation
		{
			get { CPipelinePresentation* native = Module1.PipelineClipGetPresentation( this.Object ); PipelinePresentation presentation = new PipelinePresentation( native ); if( native != null ) { Module1.ObjectDestroy((CObject*)native); native = null; } return presentation; }
		}

		public unsafe ClipState State { get { return (ClipState) Module1.PipelineClipGetClipState( this.Object ); } }

		public unsafe int Duration { get { return Module1.PipelineClipGetFrameCount( this.Object ); } }

		/// <summary>
		/// A copy of the clip's identifier, owned by the returned Guid.
		/// </summary>
		public unsafe Guid Identifier { get { return new Guid( Module1.PipelineClipGetIdentifier( this.Object ) ); } }

		/// <summary>
		/// Returns whatever int PipelineClipGetStatus reports, which is a different query from
		/// Duration's frame count.
		/// </summary>
		public unsafe int ReaderDuration { get { return Module1.PipelineClipGetStatus( this.Object ); } }

		public unsafe Obratia.Managed.Media.TimeCode MediaStart
		{
			// Copies the native timecode out of value.Value and seeks the clip to it.
			set { Module1.PipelineClipSeek( this.Object, *value.Value ); }
		}
 
		/// <summary>
		/// BeginReading and EndReading make the identical PipelineClipGetFrameAt call with the
		/// given time.
		/// </summary>
		public unsafe Result BeginReading(Obratia.Managed.Media.TimeCode time)
		{
			return (Result) Module1.PipelineClipGetFrameAt(this.Object, *time.Value);
		}
		public unsafe Result ReadMedia(Obratia.Managed.Media.TimeCode time, RtpVideoFrame video, RtpAudioFrame audio, RtpApplicationFrame application)
		{
			// Each frame argument is read through .Object, so passing null for video, audio or
			// application throws NullReferenceException before the native call.
			return (Result) Module1.PipelineClipReadFrames(this.Object, *time.Value, video.Object, audio.Object, application.Object);
		}
		public unsafe Result EndReading(Obratia.Managed.Media.TimeCode time)
		{
			return (Result) Module1.PipelineClipGetFrameAt(this.Object, *time.Value);
		}

		#region Managed Version and Equality

		[return : MarshalAs(UnmanagedType.U1)]
		public override bool Equals(Object o)
		{
			// Null and non-clip objects are unequal. Clips are compared only by Identifier, so two
			// wrappers with the same identifier are equal even when they wrap different native
			// objects.
			if ( o == null ) return false;

			PipelineClip p = o as PipelineClip;
			if ( p == null ) return false;

			Guid g = p.Identifier;

			return Identifier == g;
		}

		/// <summary>
		/// Equal clips hash alike: the hash is their Identifier's.
		/// </summary>
		public override int GetHashCode()
		{
			// The temporary Guid is disposed after ToGuid converts it, and the hash is that
			// System.Guid's hash.
			using ( Guid g = Identifier )
				return g.ToGuid().GetHashCode();
		}

		#endregion

		private void DisposeManaged() { }
		
		/// <summary>
		/// Base disposal runs in finally, so the native reference is released even if the derived
		/// cleanup throws. The finalizer path skips managed cleanup.
		/// </summary>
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
