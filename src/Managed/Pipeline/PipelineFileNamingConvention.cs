/*
 * Wraps native pipeline objects: a file naming convention with its placeholder tokens, and a set
 * of event classes for device, tape, clip and writer events. Each event class hides the base
 * Object property with one that casts the shared native event pointer to its own type. Its
 * properties read or write that native event through Module1 calls. PipelineClipEvent hands out
 * its clip as a new PipelineClip, and PipelineWriterEvent extends it with progress and status
 * values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineFileNamingConvention : PipelineConventionHandle
	{
		/// <summary>
		/// These constants only hold the token text; no code in this class replaces them in a name.
		/// </summary>
		public const string DateToken = "$Date$";

		public const string TimeToken = "$Time$";

		public const string MarkInToken = "$MarkIn$";

		public const string MarkOutToken = "$MarkOut$";

		public const string CounterToken = "$Counter$";

		public const string PipelineToken = "$Pipeline$";

		public const string TapeToken = "$Tape$";

		public const string CodecToken = "$Codec$";

		public const string FrameRateToken = "$FrameRate$";

		private void ReleaseManaged()
		{
		}

		internal unsafe PipelineFileNamingConvention(CPipelineFileNamingConvention* @internal) : base(@internal)
		{
		}

		/// <summary>
		/// ReleaseManaged has nothing to free, so disposing only releases the native reference
		/// through the base class, and the finally block makes sure that runs.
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
	}
	public class PipelineLogDeviceTapeEvent : Event
	{
		/// <summary>
		/// Hides the base Object with a cast of the same pointer. The cast does not check the
		/// native type, so the wrapper must have been built from a tape event, as the constructor's
		/// parameter requires.
		/// </summary>
		internal unsafe CPipelineLogDeviceTapeEvent* Object
		{
			get
			{
				return (CPipelineLogDeviceTapeEvent*)base.Object;
			}
		}

		internal unsafe PipelineLogDeviceTapeEvent(CPipelineLogDeviceTapeEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}

		/// <summary>
		/// This property is write-only. The name is converted into a native String wrapper, and
		/// that wrapper's object is passed to the native setter.
		/// </summary>
		public unsafe string Name
		{
			set
			{
				String text = String.FromString(value);
				Module1.SetTapeEventName(this.Object, text.Object);
			}
		}

		/// <summary>
		/// Accepted and Rejected are separate native flags; in this wrapper, setting one does not
		/// clear the other.
		/// </summary>
		public unsafe bool Accepted
		{
			// U1 marshals the bool as one byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.GetTapeEventAccepted(this.Object);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.SetTapeEventAccepted(this.Object, value);
			}
		}

		public unsafe bool Rejected
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.GetTapeEventRejected(this.Object);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.SetTapeEventRejected(this.Object, value);
			}
		}
	}
	public class PipelineDeviceManualEvent : Event
	{
		internal unsafe CPipelineDeviceManualEvent* Object
		{
			get
			{
				return (CPipelineDeviceManualEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceManualEvent(CPipelineDeviceManualEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}

		public unsafe bool Manual
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.GetManualEventFlag(this.Object);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Module1.SetManualEventFlag(this.Object, value);
			}
		}
	}
	public class PipelineDeviceDisconnectedEvent : Event
	{
		internal unsafe CPipelineDeviceDisconnectedEvent* Object
		{
			get
			{
				return (CPipelineDeviceDisconnectedEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceDisconnectedEvent(CPipelineDeviceDisconnectedEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}
	}
	public class PipelineDeviceFailedEvent : Event
	{
		internal unsafe CPipelineDeviceFailedEvent* Object
		{
			get
			{
				return (CPipelineDeviceFailedEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceFailedEvent(CPipelineDeviceFailedEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}

		public unsafe PipelineDeviceFailedEvent.ReasonCode Reason
		{
			get
			{
				// The native reason number is cast directly, so ReasonCode values must match the
				// native ones. An unlisted number yields an unnamed enum value rather than
				// Unknown.
				return (PipelineDeviceFailedEvent.ReasonCode)Module1.DeviceFailedEventGetReason(this.Object);
			}
		}

		public enum ReasonCode
		{
			Command = 1,
			Unknown = 0,
			Local = 2,
			Abort = 4,
			Timeout = 3
		}
	}
	public class PipelineDeviceLocalEvent : Event
	{
		internal unsafe CPipelineDeviceLocalEvent* Object
		{
			get
			{
				return (CPipelineDeviceLocalEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceLocalEvent(CPipelineDeviceLocalEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}
	}
	public class PipelineDeviceRecordInhibitEvent : Event
	{
		internal unsafe CPipelineDeviceRecordInhibitEvent* Object
		{
			get
			{
				return (CPipelineDeviceRecordInhibitEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceRecordInhibitEvent(CPipelineDeviceRecordInhibitEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}
	}
	public class PipelineDeviceTapeOutEvent : Event
	{
		internal unsafe CPipelineDeviceTapeOutEvent* Object
		{
			get
			{
				return (CPipelineDeviceTapeOutEvent*)base.Object;
			}
		}

		internal unsafe PipelineDeviceTapeOutEvent(CPipelineDeviceTapeOutEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}
	}
	public class PipelineClipEvent : Event
	{
		public enum EventCode
		{
			Error = 1,
			Open = 0,
			Close = 2
		}

		internal unsafe CPipelineClipEvent* Object
		{
			get
			{
				return (CPipelineClipEvent*)base.Object;
			}
		}

		public unsafe PipelineClip Clip
		{
			get
			{
				CPipelineClip* nativeClip = Module1.ClipEventGetClip(this.Object);
				PipelineClip result = null;
				// The wrapper is built before that reference is released below, so the clip is
				// handed over before this getter's hold ends. A null clip yields null.
				if (nativeClip != null)
					result = new PipelineClip(nativeClip);
				if (nativeClip != null)
				{
					Module1.ObjectDestroy((CObject*)nativeClip);
					nativeClip = null;
				}
				// Each read returns a new PipelineClip wrapper, not a cached one.
				return result;
			}
		}

		public unsafe Result Error
		{
			get
			{
				// Reads the native clip event type and casts it to Result.
				return (Result)Module1.ClipEventGetType(this.Object);
			}
		}

		internal unsafe PipelineClipEvent(CPipelineClipEvent* nativeEvent) : base((CEvent*)nativeEvent)
		{
		}
	}
	public class PipelineWriterEvent : PipelineClipEvent
	{
		/// <summary>
		/// These codes differ from PipelineClipEvent.EventCode: here Progress is 1, and Error and
		/// Close move to 2 and 3.
		/// </summary>
		public enum EventCode
		{
			Error = 2,
			Open = 0,
			Close = 3,
			Progress = 1
		}

		/// <summary>
		/// The base Object is hidden by this declaration, so the pointer is read through
		/// EventHandle and cast to the writer event.
		/// </summary>
		internal unsafe CPipelineWriterEvent* Object
		{
			get
			{
				return (CPipelineWriterEvent*)((EventHandle)this).Object;
			}
		}

		public unsafe double Progress
		{
			get
			{
				// Returns the native writer event's time value as a double, without scaling.
				return Module1.WriterEventGetTime(this.Object);
			}
		}

		public unsafe bool Cancelled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.WriterEventIsComplete(this.Object);
			}
		}

		/// <summary>
		/// Hides the inherited Error, so the call goes through this class's writer Object cast back
		/// to a clip event pointer. It reads the same native value.
		/// </summary>
		public unsafe Result Error
		{
			get
			{
				return (Result)Module1.ClipEventGetType((CPipelineClipEvent*)this.Object);
			}
		}

		internal unsafe PipelineWriterEvent(CPipelineWriterEvent* nativeEvent) : base((CPipelineClipEvent*)nativeEvent)
		{
		}
	}
}
