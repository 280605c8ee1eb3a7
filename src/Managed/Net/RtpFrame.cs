/*
 * Wraps native RTP frames and profiles in managed classes. RtpFrame.Create reads a frame's media
 * type and builds the matching subclass, whose Object property casts the shared pointer to its own
 * native frame type. Profiles get a plain wrapper. Cleanup runs through the reference handles'
 * Dispose.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed.Net
{
	public class RtpFrame : RtpFrameHandle
	{
		internal unsafe RtpFrame(CRtpFrame* @object) : base(@object)
		{
		}

		/// <summary>
		/// Wraps a native frame in the class of its media type.
		/// </summary>
		internal static unsafe RtpFrame Create(CRtpFrame* frame)
		{
			// The native type is cast straight to MediaType, so the enum numbers must match the
			// native ones. Data, Control, Unknown or any unlisted value fall through to a plain
			// RtpFrame; for example, type 4 yields an RtpFrame.
			switch ((MediaType)Module1.RtpFrameGetMediaType(frame))
			{
				case MediaType.Video:
					return new RtpVideoFrame((CRtpVideoFrame*)frame);
				case MediaType.Audio:
					return new RtpAudioFrame((CRtpAudioFrame*)frame);
				case MediaType.Application:
					return Obratia.Managed.Pipeline.PipelineApplicationFrame.Create((CPipelineApplicationFrame*)frame);
			}
			return new RtpFrame(frame);
		}

		private void ReleaseManaged()
		{
		}

		/// <summary>
		/// The finally block runs base.Dispose(true) after the return, or if ReleaseManaged throws,
		/// so the native reference is released either way.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseManaged();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}

		public enum MediaType
		{
			Data = 4,
			Application = 3,
			Video = 2,
			Audio = 1,
			Unknown = 0,
			Control = 5
		}
	}
	public class RtpVideoFrame : RtpFrame
	{
		internal unsafe RtpVideoFrame(CRtpVideoFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		internal new unsafe CRtpVideoFrame* Object
		{
			get
			{
				return (CRtpVideoFrame*)this.@object;
			}
		}
	}
	public class RtpAudioFrame : RtpFrame
	{
		internal unsafe RtpAudioFrame(CRtpAudioFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		internal new unsafe CRtpAudioFrame* Object
		{
			get
			{
				return (CRtpAudioFrame*)this.@object;
			}
		}
	}
	public class RtpApplicationFrame : RtpFrame
	{
		internal unsafe RtpApplicationFrame(CRtpApplicationFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		internal new unsafe CRtpApplicationFrame* Object
		{
			get
			{
				return (CRtpApplicationFrame*)this.@object;
			}
		}
	}
	public class RtpProfile : RtpProfileHandle
	{
		internal unsafe RtpProfile(CRtpProfile* @object) : base(@object)
		{
		}

		private void ReleaseManaged()
		{
		}

		private void ReleaseUnmanaged()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseManaged();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			try
			{
				this.ReleaseUnmanaged();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
