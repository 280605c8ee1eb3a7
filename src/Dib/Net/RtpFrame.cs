/*
 * Managed wrappers over native frame objects. RtpFrame hands its native pointer to the generated
 * base and declares the media-type enum. Each subclass takes its own native frame type, upcasts it
 * for the base constructor, and casts the stored pointer back through a narrower Internal
 * property. Disposal forwards the same flag to the base.
 */
namespace Obratia.Dib.Net
{
	public class RtpFrame : gcRtpFrame
	{
		private void InitBlock()
		{
		}

		public enum MediaType
		{
			Unknown,
			Audio,
			Video,
			Application,
			Data,
			Control
		}

		public unsafe RtpFrame(global::Obratia.Dib.Net.CRtpFrame* frame) : base(frame)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// Exceptions are not permitted in this context, so we will not test for a bad handle
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	public class RtpApplicationFrame : RtpFrame
	{
		public unsafe RtpApplicationFrame(CRtpApplicationFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		/// <summary>
		/// The cast is unchecked and only holds because the constructor received a
		/// CRtpApplicationFrame pointer.
		/// </summary>
		internal unsafe CRtpApplicationFrame* Internal
		{
			get
			{
				return (CRtpApplicationFrame *) base.Internal;
			}
		}
	}

	public class RtpAudioFrame : RtpFrame
	{
		public unsafe RtpAudioFrame(CRtpAudioFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		internal unsafe CRtpAudioFrame* Internal
		{
			get
			{
				return (CRtpAudioFrame *) base.Internal;
			}
		}
	}

	public class RtpVideoFrame : RtpFrame
	{
		public unsafe RtpVideoFrame(CRtpVideoFrame* frame) : base((CRtpFrame*)frame)
		{
		}

		internal unsafe CRtpVideoFrame* Internal
		{
			get
			{
				return (CRtpVideoFrame *) base.Internal;
			}
		}
	}
}
