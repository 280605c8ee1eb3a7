/*
 * Wraps native pipeline objects (engines, triggers, presentations, writers, storage models,
 * containers, clips and device messages) in managed classes that mostly hand their native pointer
 * to a generated base type. A subclass re-exposes that pointer through an Internal property cast
 * to its own native type, which is only valid when its constructor received that type. Methods and
 * properties forward to NativeMethods and cast the returned integer back to Result or to an enum,
 * so managed and native enum orders must agree. Strings cross as temporary ANSI copies freed right
 * after each call, and a few properties read native memory at fixed offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace Obratia.Dib.PipelineEngineFramework
{
	#region PipelineTrigger

	public class PipelineTrigger : global::Obratia.Dib.PipelineEngineFramework.gcPipelineTrigger
	{
		private void InitBlock()
		{
		}

		public unsafe PipelineTrigger(global::Obratia.Dib.PipelineEngineFramework.CPipelineTrigger* trigger) : base(trigger)
		{
		}

		/// <summary>
		/// The try block is empty, so managed disposal only forwards true to the base class.
		/// Placing that call in finally keeps it running even if code added to the try throws.
		/// Every Dispose override below repeats this shape.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineTrigger

	#region PipelineMetadata

	/// <summary>
	/// PipelineManualTrigger.Start passes an instance's Internal pointer to native code, so a
	/// metadata object must be live at that call.
	/// </summary>
	public class PipelineMetadata : global::Obratia.Dib.PipelineEngineFramework.gcPipelineMetadata
	{
		private void InitBlock()
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineMetadata

	#region PipelineFileNamingConvention

	/// <summary>
	/// The constructor is private, so no other type here can construct one directly;
	/// PipelineManualTrigger.Start reads an instance's Internal pointer.
	/// </summary>
	public class PipelineFileNamingConvention : global::Obratia.Dib.PipelineEngineFramework.gcPipelineFileNamingConvention
	{
		private void InitBlock()
		{
		}

		private unsafe PipelineFileNamingConvention(global::Obratia.Dib.PipelineEngineFramework.CPipelineFileNamingConvention* convention) : base(convention)
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineFileNamingConvention

	#region PipelineEngine

	/// <summary>
	/// Abstract base for every engine below; it holds the four managed events and the members that
	/// work on the shared native engine pointer.
	/// </summary>
	public abstract class PipelineEngine : global::Obratia.Dib.PipelineEngineFramework.gcPipelineEngine
	{
		/// <summary>
		/// Implicit values run from Unknown = 0 to Reconnect = 9 in declaration order, so any
		/// native code mapped onto this enum must use the same order.
		/// </summary>
		public enum State
		{
			Unknown,
			Idle,
			Teardown,
			Setup,
			Receive,
			Preview,
			Capture,
			Send,
			Playout,
			Reconnect
		}

		#region framework.NET StateChanged event
		private StateChangedHandler stateDelegate;

		public delegate void StateChangedHandler(State state);

		public virtual event StateChangedHandler StateChanged;
		#endregion

		#region framework.NET SessionEvent event
		private SessionEventHandler eventDelegate;

		public delegate void SessionEventHandler(Event engineEvent);

		public virtual event SessionEventHandler SessionEvent;
		#endregion

		#region framework.NET SessionError event
		private SessionErrorHandler errorDelegate;

		public delegate void SessionErrorHandler(Result error);

		public virtual event SessionErrorHandler SessionError;
		#endregion

		#region framework.NET FrameReceived event
		private FrameReceivedHandler frameDelegate;

		public delegate Result FrameReceivedHandler(global::Obratia.Dib.Net.RtpFrame frame);

		public virtual event FrameReceivedHandler FrameReceived;
		#endregion

		#region internal events
		/// <summary>
		/// Copying the delegate into a local before the null check stops a handler that is removed
		/// on another thread between the check and the call from causing a null dereference.
		/// </summary>
		protected virtual void raise_StateChanged(State state)
		{
			StateChangedHandler handler = StateChanged;
			if (null != handler) handler.Invoke(state);
		}

		/// <summary>
		/// Uses the same copy-then-invoke pattern; with no subscribers the event is dropped without
		/// error.
		/// </summary>
		protected virtual void raise_SessionEvent(Event engineEvent)
		{
			SessionEventHandler handler = SessionEvent;
			if (null != handler) handler.Invoke(engineEvent);
		}

		protected virtual void raise_SessionError(Result error)
		{
			SessionErrorHandler handler = SessionError;
			if (null != handler) handler.Invoke(error);
		}

		/// <summary>
		/// With several handlers attached, Invoke runs them all and returns only the last handler's
		/// Result. With none attached, Result.OK is returned.
		/// </summary>
		protected virtual Result raise_FrameReceived(global::Obratia.Dib.Net.RtpFrame frame)
		{
			FrameReceivedHandler handler = FrameReceived;
			if (null != handler) return handler.Invoke(frame);
			else return Result.OK;
		}
		#endregion

		/// <summary>
		/// Reads and writes a single byte at offset 0x1060 inside the native engine object, so it
		/// depends on the native layout keeping that offset. Any nonzero byte reads as true, and
		/// the setter stores exactly 1 or 0.
		/// </summary>
		public unsafe bool IgnoreDiscontinuities
		{
			get
			{
				return *((byte *) Internal + 0x1060) != 0;
			}
			set
			{
				*((byte *) Internal + 0x1060) = (byte) (value ? 1 : 0);
			}
		}

		/// <summary>
		/// Queried from the native engine on every access; nothing is cached on the managed side.
		/// </summary>
		public unsafe int QueueDelay
		{
			get
			{
				return NativeMethods.PipelineEngineGetQueueDelay(Internal);
			}
		}

		/// <summary>
		/// Passes the message's native pointer, so the message must not be disposed before the call
		/// returns. A null message throws NullReferenceException before any native call, and the
		/// returned code is cast to Result without a range check.
		/// </summary>
		public unsafe Result SendSonyDeviceCommand(PipelineDeviceMessage message)
		{
			return (Result) NativeMethods.PipelineEngineSendSonyDeviceCommand(Internal, message.Internal);
		}
	}
	#endregion PipelineEngine

	#region PipelineTriggerEngine

	/// <summary>
	/// Adds trigger registration and capture start to the shared engine. Each call passes the
	/// engine's native pointer, plus the trigger's where one is needed, and returns the native code
	/// as a Result.
	/// </summary>
	public class PipelineTriggerEngine : PipelineEngine
	{
		private void InitBlock()
		{
		}

		/// <summary>
		/// Hides the base Internal with the narrower type; the cast is valid because the single
		/// constructor receives a CPipelineTriggerEngine pointer.
		/// </summary>
		internal unsafe CPipelineTriggerEngine* Internal
		{
			get
			{
				return (CPipelineTriggerEngine*) base.Internal;
			}
		}

		/// <summary>
		/// Protected, so only subclasses can create instances; the pointer is upcast to
		/// CPipelineEngine for the base.
		/// </summary>
		protected unsafe PipelineTriggerEngine(CPipelineTriggerEngine* triggerEngine) : base((CPipelineEngine*) triggerEngine)
		{
		}

		public unsafe Result StartCapture()
		{
			return (Result) NativeMethods.PipelineTriggerEngineStartCapture(Internal);
		}

		/// <summary>
		/// The trigger's Internal is read at call time, so a null trigger throws
		/// NullReferenceException before native code runs.
		/// </summary>
		public unsafe Result AddTrigger(PipelineTrigger trigger)
		{
			return (Result) NativeMethods.PipelineTriggerEngineAddTrigger(Internal, trigger.Internal);
		}

		public unsafe Result RemoveTrigger(PipelineTrigger trigger)
		{
			// The trigger is identified to native code only by the pointer its wrapper holds.
			return (Result) NativeMethods.PipelineTriggerEngineRemoveTrigger(Internal, trigger.Internal);
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineTriggerEngine

	#region PipelineManualTrigger

	/// <summary>
	/// A trigger started and stopped by explicit calls, working on the native pointer narrowed to
	/// CPipelineManualTrigger.
	/// </summary>
	public class PipelineManualTrigger : PipelineTrigger
	{
		internal unsafe CPipelineManualTrigger* Internal
		{
			get
			{
				return (CPipelineManualTrigger*) base.Internal;
			}
		}

		/// <summary>
		/// The duration is passed through unchanged. A null convention or metadata throws
		/// NullReferenceException when its Internal is read, before the native call.
		/// </summary>
		public unsafe Result Start(PipelineFileNamingConvention convention, int duration, PipelineMetadata metadata)
		{
			return (Result) NativeMethods.PipelineManualTriggerStart(Internal, convention.Internal, duration, metadata.Internal);
		}

		public unsafe Result Stop()
		{
			return (Result) NativeMethods.PipelineManualTriggerStop(Internal);
		}
	}
	#endregion PipelineManualTrigger

	#region PipelineLogEngine

	/// <summary>
	/// Mirrors the trigger engine without trigger management; StartCapture forwards the narrowed
	/// pointer and returns the native code.
	/// </summary>
	public class PipelineLogEngine : PipelineEngine
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelineLogEngine* Internal
		{
			get
			{
				return (CPipelineLogEngine*) base.Internal;
			}
		}

		protected unsafe PipelineLogEngine(CPipelineLogEngine* logEngine) : base((CPipelineEngine*) logEngine)
		{
		}

		public unsafe Result StartCapture()
		{
			return (Result) NativeMethods.PipelineLogEngineStartCapture(Internal);
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineLogEngine

	#region PipelineScheduleEngine

	/// <summary>
	/// Same shape as the log engine, with the pointer narrowed to CPipelineScheduleEngine.
	/// </summary>
	public class PipelineScheduleEngine : PipelineEngine
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelineScheduleEngine* Internal
		{
			get
			{
				return (CPipelineScheduleEngine*) base.Internal;
			}
		}

		protected unsafe PipelineScheduleEngine(CPipelineScheduleEngine* scheduleEngine) : base((CPipelineEngine*) scheduleEngine)
		{
		}

		public unsafe Result StartCapture()
		{
			return (Result) NativeMethods.PipelineScheduleEngineStartCapture(Internal);
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineScheduleEngine

	#region PipelinePrintEngine

	/// <summary>
	/// Offers StartPrint in place of StartCapture and otherwise mirrors the other engines.
	/// </summary>
	public class PipelinePrintEngine : PipelineEngine
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelinePrintEngine* Internal
		{
			get
			{
				return (CPipelinePrintEngine*) base.Internal;
			}
		}

		protected unsafe PipelinePrintEngine(CPipelinePrintEngine* printEngine) : base((CPipelineEngine*) printEngine)
		{
		}

		public unsafe Result StartPrint()
		{
			return (Result) NativeMethods.PipelinePrintEngineStartPrint(Internal);
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelinePrintEngine

	#region PipelineControlledPlayoutEngine

	/// <summary>
	/// Adds no members beyond the shared engine ones; the constructor upcasts its pointer to
	/// CPipelineEngine for the base.
	/// </summary>
	public class PipelineControlledPlayoutEngine : global::Obratia.Dib.PipelineEngineFramework.PipelineEngine
	{
		private void InitBlock()
		{
		}

		protected unsafe PipelineControlledPlayoutEngine(CPipelinePrintEngine* controlledPlayoutEngine) : base((CPipelineEngine*) controlledPlayoutEngine)
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineControlledPlayoutEngine

	#region PipelineClient

	/// <summary>
	/// Abstract holder for the time-base enum that PipelinePresentation uses and for the
	/// device-reply delegate signature.
	/// </summary>
	public abstract class PipelineClient : global::Obratia.Dib.PipelineEngineFramework.gcPipelineClient
	{
		/// <summary>
		/// Values run from Auto = 0 to ChannelOne = 6. PipelinePresentation.TimeBase converts them
		/// to and from CPipelineClient.TimeBase by number, so both enums must keep the same order.
		/// </summary>
		public enum TimeBase
		{
			Auto,
			DeviceTimeCode,
			ReferenceTimeCode,
			InputTimeCode,
			InternalClock,
			ComputerClock,
			ChannelOne
		}

		/// <summary>
		/// Handler signature that receives a device reply and returns a Result.
		/// </summary>
		public delegate Result ReceiveSonyDeviceReply(PipelineDeviceMessage reply);

		public unsafe PipelineClient(CPipelineClient* client) : base(client)
		{
		}
	}
	#endregion PipelineClient

	#region PipelinePresentation

	/// <summary>
	/// Configures a native presentation through the frame-source native functions and declares the
	/// format codes that VideoFormat reads.
	/// </summary>
	public class PipelinePresentation : global::Obratia.Dib.PipelineEngineFramework.gcPipelinePresentation
	{
		/// <summary>
		/// VideoFormat reinterprets native memory directly as this enum, so each explicit value
		/// must equal the number native code writes. A number not listed here still reads back, as
		/// an unnamed enum value.
		/// </summary>
		public enum Vertical
		{
			Unknown = 0,
			p1080 = 1882272565,
			i1080 = 1764832053,
			p720 = 1882796064,
			i576 = 1765224992,
			i486 = 1765159200,
			i480 = 1765158944,
			p288 = 1882404384,
			p240 = 1882402848
		}
		
		/// <summary>
		/// Same rule as Vertical: VideoFormat.horizontal reads these values straight from native
		/// memory, so they must match it exactly.
		/// </summary>
		public enum Horizontal
		{
			Unknown = 0,
			S1920 = 1932670000,
			A1440 = 1630615600,
			A1280 = 1630615088,
			S1280 = 1932604976,
			A960 = 1630614064,
			S768 = 1933129248,
			A720 = 1631137824,
			C720 = 1664692256,
			S640 = 1933062176,
			S384 = 1932802080,
			A427 = 1630876448,
			C360 = 1664365856,
			S320 = 1932800032
		}

		/// <summary>
		/// Groups the vertical and horizontal codes with encoded, pixel and display sizes and an
		/// interlace flag; each size is a separate private struct with the same width and height
		/// shape.
		/// </summary>
		public struct FrameFormat
		{
			private struct Pixel
			{
				public int width;
				public int height;
			}

			private struct Display
			{
				public int width;
				public int height;
			}

			private struct Encoded
			{
				public int width;
				public int height;
			}

			private Vertical vertical;
			private Horizontal horizontal;
			private Encoded encoded;
			private Pixel pixel;
			private Display display;
			private bool interlaced;
		}

		public unsafe PipelinePresentation(CPipelinePresentation* presentation) : base(presentation)
		{
		}

		/// <summary>
		/// Set-only. The value is copied into an unmanaged ANSI buffer for the native call.
		/// </summary>
		public unsafe string Host
		{
			set
			{
				sbyte *host8 = (sbyte *) Marshal.StringToHGlobalAnsi(value);
				NativeMethods.PipelineFrameSourceHost(Internal, host8);
				// The buffer is released as soon as the call returns, so native code must copy the
				// text if it keeps it.
				Marshal.FreeHGlobal((IntPtr) host8);
			}
		}

		/// <summary>
		/// Converts by number in both directions. For example, InternalClock is 4 on either side.
		/// An out-of-range native code comes back as an unnamed enum value rather than an error.
		/// </summary>
		public unsafe PipelineClient.TimeBase TimeBase
		{
			get
			{
				return (PipelineClient.TimeBase) NativeMethods.PipelineFrameSourceGetTimeBase(Internal);
			}
			set
			{
				NativeMethods.PipelineFrameSourceSetTimeBase(Internal, (CPipelineClient.TimeBase) value);
			}
		}
	}
	#endregion PipelinePresentation

	#region PipelineQuickTimePresentation

	/// <summary>
	/// Adds codec-category enums and two read-only views over native format structs.
	/// </summary>
	public class PipelineQuickTimePresentation : PipelinePresentation
	{
		public enum VideoCategory
		{
			YUV,
			DV,
			DVCPro,
			IMX,
			DVCProHD,
			ProRes,
			DNxHD,
			MJPEG,
			IFrameMpeg2,
			AVCIntra
		}
		
		public enum AudioCategory
		{
			PCM,
			MPEGLayer2
		}

		/// <summary>
		/// Each getter reads its field from native memory at access time, so nothing is copied into
		/// the object. The offsets must match the native struct: codec at 0, horizontal at 4,
		/// vertical at 8, rate at 0x10, size at 0x18, category at 0x1C, quality text from 0x20.
		/// </summary>
		public unsafe class VideoFormat : CVideoFormat
		{
			unsafe internal VideoFormat(CPipelineQuickTimePresentation.VideoFormat* format) : base(format, false)
			{
			}

			public unsafe Obratia.Dib.Media.VideoFormat codec { get { return *((Obratia.Dib.Media.VideoFormat *) Internal); } }
            public unsafe Horizontal horizontal { get { return *((Horizontal *) ((byte *) Internal + 0x4)); } }
            public unsafe Vertical vertical { get { return *((Vertical *) ((byte *) Internal + 0x8)); } }
            /// <summary>
            /// The three 4-byte fields end at byte 12, and bytes 12 to 15 are never read, so the
            /// double starts at 0x10; this matches an 8-byte-aligned double.
            /// </summary>
            public unsafe double rate { get { return *((double *) ((byte *) Internal + 0x10)); } }
			public unsafe int size { get { return *(( int *) ((byte *) Internal + 0x18)); } }
			public unsafe VideoCategory category { get { return *((VideoCategory *) ((byte *) Internal + 0x1C)); } }
			/// <summary>
			/// Copies the zero-terminated bytes starting at 0x20 into a new managed string on every
			/// read.
			/// </summary>
			public unsafe string quality { get { return new string(((sbyte *) ((byte *) Internal + 0x20))); } }
		};
		
		/// <summary>
		/// Same live-read view for audio: codec at 0, channels at 4, an int rate at 8, category at
		/// 0xC and quality text from 0x10, all measured in bytes from the start of the native
		/// struct.
		/// </summary>
		public unsafe class AudioFormat : CAudioFormat
		{
			unsafe internal AudioFormat(CPipelineQuickTimePresentation.AudioFormat * format) : base(format, false)
			{
			}

			public unsafe Obratia.Dib.Media.AudioFormat codec { get { return *((Obratia.Dib.Media.AudioFormat *) Internal); } }
            public unsafe int channels { get { return *((int *) ((byte *) Internal + 0x4)); } }
			public unsafe int rate { get { return *((int *) ((byte *) Internal + 0x8)); } }
			public unsafe AudioCategory category { get { return *((AudioCategory *) ((byte *) Internal + 0xC)); } }
			public unsafe string quality { get { return new string(((sbyte *) ((byte *) Internal + 0x10))); } }
		};
	}
	#endregion PipelineQuickTimePresentation

	#region PipelineWriter

	/// <summary>
	/// Common base for the writer types; the subclasses below add only static identifiers.
	/// </summary>
	public class PipelineWriter : global::Obratia.Dib.PipelineEngineFramework.gcPipelineWriter
	{
		private void InitBlock()
		{
		}

		internal unsafe PipelineWriter(global::Obratia.Dib.PipelineEngineFramework.CPipelineWriter* writer) : base(writer)
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineWriter

	#region PipelineMovWriter

	public class PipelineMovWriter : PipelineWriter
	{
		/// <summary>
		/// Each read converts the native GUID constant afresh through GuidToSystemGuid. Guid is a
		/// struct, so every caller gets its own copy.
		/// </summary>
		public static Guid Open
		{
			get
			{
				return GuidToSystemGuid(NativeMethods.PipelinemovwriterOpen);
			}
		}

		public static Guid Closed
		{
			get
			{
				return GuidToSystemGuid(NativeMethods.PipelinemovwriterClosed);
			}
		}

		public static Guid Segmented
		{
            get
			{
                return GuidToSystemGuid(NativeMethods.PipelinemovwriterSegmented);
			}
		}
	}
	#endregion PipelineMovWriter

	#region PipelineMxfOp1aWriter

	/// <summary>
	/// Same static GUID pattern as PipelineMovWriter, with only Open and Closed.
	/// </summary>
	public class PipelineMxfOp1aWriter : PipelineWriter
	{
		public static Guid Open
		{
			get
			{
                return GuidToSystemGuid(NativeMethods.PipelinemxfOp1awriterOpen);
			}
		}

		public static Guid Closed
		{
			get
			{
                return GuidToSystemGuid(NativeMethods.PipelinemxfOp1awriterClosed);
			}
		}
	}
	#endregion PipelineMxfOp1aWriter

	#region PipelineMxfOpAtomWriter

	/// <summary>
	/// Same static GUID pattern again, reading the OpAtom native constants.
	/// </summary>
	public class PipelineMxfOpAtomWriter : PipelineWriter
	{
		public static Guid Open
		{
			get
			{
                return GuidToSystemGuid(NativeMethods.PipelinemxfOpatomwriterOpen);
			}
		}

		public static Guid Closed
		{
			get
			{
                return GuidToSystemGuid(NativeMethods.PipelinemxfOpatomwriterClosed);
			}
		}
	}
	#endregion PipelineMxfOpAtomWriter

	#region PipelineStorageModel

	/// <summary>
	/// Base for the three storage variants; its constructor is protected, so only subclasses can
	/// call it.
	/// </summary>
	public class PipelineStorageModel : global::Obratia.Dib.PipelineEngineFramework.gcPipelineStorageModel
	{
		private void InitBlock()
		{
		}

		protected unsafe PipelineStorageModel(CPipelineStorageModel* model) : base(model)
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineStorageModel

	#region PipelineDirectAttachedStorage

	/// <summary>
	/// Narrows the stored pointer to CPipelineDirectAttachedStorage and adds no other behaviour.
	/// </summary>
	public class PipelineDirectAttachedStorage : PipelineStorageModel
	{
		internal unsafe CPipelineDirectAttachedStorage* Internal
		{
			get
			{
				return (CPipelineDirectAttachedStorage*) base.Internal;
			}
		}

		private void InitBlock()
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineDirectAttachedStorage

	#region PipelineNetworkAttachedStorage

	public class PipelineNetworkAttachedStorage : PipelineStorageModel
	{
		internal unsafe CPipelineNetworkAttachedStorage* Internal
		{
			get
			{
				return (CPipelineNetworkAttachedStorage*) base.Internal;
			}
		}

		private void InitBlock()
		{
		}

		/// <summary>
		/// Set-only, using the same temporary ANSI copy as PipelinePresentation.Host: the buffer
		/// lives only for the duration of the native setter.
		/// </summary>
		public unsafe string TemporaryPath
		{
			set
			{
				sbyte *path8 = (sbyte *) Marshal.StringToHGlobalAnsi(value);
				NativeMethods.PipelineNetworkAttachedStorageSetTemporaryPath(Internal, path8);
				Marshal.FreeHGlobal((IntPtr) path8);
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineNetworkAttachedStorage

	#region PipelineStorageAreaNetwork

	public class PipelineStorageAreaNetwork : PipelineStorageModel
	{
		internal unsafe CPipelineStorageAreaNetwork* Internal
		{
			get
			{
				return (CPipelineStorageAreaNetwork*) base.Internal;
			}
		}

		private void InitBlock()
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineStorageAreaNetwork

	#region PipelineContainer

	/// <summary>
	/// Base container with a set-only Path; each subclass narrows Internal to its own native
	/// container type.
	/// </summary>
	public class PipelineContainer : global::Obratia.Dib.PipelineEngineFramework.gcPipelineContainer
	{
		internal unsafe PipelineContainer(CPipelineContainer* container) : base(container)
		{
		}

		public unsafe string Path
		{
			set
			{
				// This ANSI copy exists only until PipelineContainerSetPath returns and
				// FreeHGlobal releases it.
				sbyte *path8 = (sbyte *) Marshal.StringToHGlobalAnsi(value);
				NativeMethods.PipelineContainerSetPath(Internal, path8);
				Marshal.FreeHGlobal((IntPtr) path8);
			}
		}
	}
	#endregion PipelineContainer
	
	#region PipelineTifoContainer

	public class PipelineTifoContainer : PipelineContainer
	{
		internal unsafe CPipelineTifoContainer* Internal
		{
			get
			{
				return (CPipelineTifoContainer*) base.Internal;
			}
		}

		private void InitBlock()
		{
		}

		/// <summary>
		/// Exposed as int but stored natively as a TifoVersion enum. The setter's cast does not
		/// validate, so an int that names no enum member still reaches native code unchanged.
		/// </summary>
		public unsafe int TifoVersion
		{
			get
			{
				return (int) NativeMethods.PipelineTifoContainerGetTifoVersion(Internal);
			}
			set
			{
				NativeMethods.PipelineTifoContainerSetTifoVersion(Internal, (global::Obratia.Dib.PipelineEngineFramework.TifoVersion) value);
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	
	#endregion PipelineTifoContainer

	#region PipelineMxfOp1aContainer

	public class PipelineMxfOp1aContainer : PipelineContainer
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelineMxfOp1aContainer* Internal
		{
			get
			{
				return (CPipelineMxfOp1aContainer*) base.Internal;
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	
	#endregion PipelineMxfOp1aContainer

	#region PipelineMxfOpAtomContainer

	public class PipelineMxfOpAtomContainer : PipelineContainer
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelineMxfOpAtomContainer* Internal
		{
			get
			{
				return (CPipelineMxfOpAtomContainer*) base.Internal;
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineMxfOpAtomContainer

	#region PipelineMovContainer

	public class PipelineMovContainer : PipelineContainer
	{
		private void InitBlock()
		{
		}

		internal unsafe CPipelineMovContainer* Internal
		{
			get
			{
				return (CPipelineMovContainer*) base.Internal;
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineMovContainer

	#region PipelineClip

	public abstract class PipelineClip : global::Obratia.Dib.PipelineEngineFramework.gcPipelineClip
	{
		private void InitBlock()
		{
		}

		/// <summary>
		/// Values run from Waiting = 0 to Failed = 5; State casts the native code into this enum,
		/// so the order must match the native one.
		/// </summary>
		public enum ClipState
		{
			Waiting,
			Opening,
			Opened,
			Closing,
			Closed,
			Failed
		}

		public unsafe PipelineClip(CPipelineClip* clip) : base(clip)
		{
		}

		/// <summary>
		/// Queried from native code on every access, so two reads can differ while the clip changes
		/// state.
		/// </summary>
		public unsafe ClipState State
		{
			get
			{
				return (ClipState) NativeMethods.PipelineClipGetState(Internal);
			}
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineClip

	#region PipelineAudioMeter

	public class PipelineAudioMeter : global::Obratia.Dib.PipelineEngineFramework.gcPipelineAudioMeter
	{
		private void InitBlock()
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineAudioMeter

	#region PipelineDeviceMessage

	/// <summary>
	/// Carries a native device message. PipelineEngine's device-command method reads its Internal
	/// pointer, so the message must stay undisposed until that call returns.
	/// </summary>
	public class PipelineDeviceMessage : global::Obratia.Dib.PipelineEngineFramework.gcPipelineDeviceMessage
	{
		private void InitBlock()
		{
		}

		internal unsafe PipelineDeviceMessage(global::Obratia.Dib.PipelineEngineFramework.CPipelineDeviceMessage* message) : base(message)
		{
		}

		protected override void Dispose(bool disposing)
		{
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
	#endregion PipelineDeviceMessage

	#region PipelineAtomFrame

	/// <summary>
	/// A frame whose native object supports atom lookup by type; it narrows Internal to
	/// CPipelineAtomFrame.
	/// </summary>
	public class PipelineAtomFrame : PipelineApplicationFrame
	{
		internal unsafe CPipelineAtomFrame* Internal
		{
			get
			{
				return (CPipelineAtomFrame*) base.Internal;
			}
		}

		/// <summary>
		/// Casts the type to uint for the native lookup and wraps whatever pointer comes back in a
		/// new Atom, so each call yields a separate wrapper object.
		/// </summary>
		public unsafe Obratia.Dib.Media.Atom GetAtom(Obratia.Dib.Media.AtomType type)
		{
			return new Obratia.Dib.Media.Atom(NativeMethods.PipelineAtomFrameGetAtom(Internal, (uint) type));
		}
	}
	#endregion PipelineAtomFrame
}
