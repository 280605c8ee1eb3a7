using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Obratia.Managed;

namespace Obratia.Dib
{
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct CPipelineClient
	{
		[FieldOffset(0)] public CObject Base;

		public enum TimeBase
		{
			Auto = 0,
			DeviceTimeCode = 1,
			ReferenceTimeCode = 2,
			InputTimeCode = 3,
			InternalClock = 4,
			ComputerClock = 5,
			ChannelOne = 6,
		}
	}

	/// <summary>
	/// The host that names the capture device, and the time base.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct CPipelinePresentation
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Host;
		[FieldOffset(20)] public CPipelineClient.TimeBase TimeBase;
	}

	/// <summary>
	/// The format at +28 and the frame rate at +40, as Module1.RecordMembers.cs sets them.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelineQuickTimePresentation
	{
		[FieldOffset(0)] public CPipelinePresentation Base;
		[FieldOffset(28)] public uint Format;
		[FieldOffset(40)] public double FrameRate;

		/// <summary>
		/// Codec, horizontal, vertical, rate, size, category and the quality text inline at +32.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 64)]
		public struct VideoFormat
		{
			[FieldOffset(0)] public uint Codec;
			[FieldOffset(4)] public uint Horizontal;
			[FieldOffset(8)] public uint Vertical;
			[FieldOffset(16)] public double Rate;
			[FieldOffset(24)] public int Size;
			[FieldOffset(28)] public int Category;
			[FieldOffset(32)] public unsafe fixed sbyte Quality[32];
		}

		/// <summary>
		/// Codec, channels, rate, category and a pointer to the quality text at +16.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 24)]
		public struct AudioFormat
		{
			[FieldOffset(0)] public uint Codec;
			[FieldOffset(4)] public int Channels;
			[FieldOffset(8)] public int Rate;
			[FieldOffset(12)] public int Category;
			[FieldOffset(16)] public unsafe sbyte* Quality;
		}
	}

	/// <summary>
	/// Every engine: its state, presentation, clip count and queue delay, the managed
	/// handlers as function pointers, and the flag at +4200. Each kind keeps its own field at +4248.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 4248)]
	public unsafe struct CPipelineEngine
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(20)] public State Current;
		[FieldOffset(24)] public int Presentation;
		[FieldOffset(28)] public int Clips;
		[FieldOffset(32)] public int QueueDelay;
		[FieldOffset(40)] public void* StateHandler;
		[FieldOffset(48)] public void* EventHandler;
		[FieldOffset(56)] public void* ErrorHandler;
		[FieldOffset(64)] public void* FrameHandler;

		public enum State
		{
			Unknown = 0,
			Idle = 1,
			Teardown = 2,
			Setup = 3,
			Receive = 4,
			Preview = 5,
			Capture = 6,
			Send = 7,
			Playout = 8,
			Reconnect = 9
		}

		private CPipelineEngine* Self { get { return (CPipelineEngine*)Unsafe.AsPointer(ref this); } }
		public bool GetIgnoreDiscontinuities() { return Module1.GetIgnoreDiscontinuities(Self); }
		public void SetIgnoreDiscontinuities(bool value) { Module1.SetIgnoreDiscontinuities(Self, value); }
	}

	/// <summary>
	/// The trigger count at +4248 and the trigger slots from +4252.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 4252 + 4 * MaximumTriggers)]
	public unsafe struct CPipelineTriggerEngine
	{
		public const int MaximumTriggers = 64;
		[FieldOffset(0)] public CPipelineEngine Base;
		[FieldOffset(4248)] public int Count;

		private CPipelineTriggerEngine* Self { get { return (CPipelineTriggerEngine*)Unsafe.AsPointer(ref this); } }
		public Result ClearTriggers() { return (Result)Module1.TriggerEngineClearTriggers(Self); }
		public int GetNumberOfTriggers() { return Module1.GetTriggerCount(Self); }
	}

	/// <summary>
	/// The log device at +4248.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 4252)]
	public unsafe struct CPipelineLogEngine
	{
		[FieldOffset(0)] public CPipelineEngine Base;
		[FieldOffset(4248)] public int Device;

		private CPipelineLogEngine* Self { get { return (CPipelineLogEngine*)Unsafe.AsPointer(ref this); } }
		public bool GetAutomaticallyEjectTapes() { return Module1.GetLogEngineAutomaticEject(Self); }
		public void SetAutomaticallyEjectTapes(bool value) { Module1.SetLogEngineAutomaticEject(Self, value); }
		public int GetPreroll() { return Module1.GetLogEnginePreroll(Self); }
		public void SetPreroll(int value) { Module1.SetLogEnginePreroll(Self, value); }
		public int GetPostroll() { return Module1.GetLogEnginePostroll(Self); }
		public void SetPostroll(int value) { Module1.SetLogEnginePostroll(Self, value); }
	}

	/// <summary>
	/// The print device at +4248, then the edit's start and end.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 4320)]
	public unsafe struct CPipelinePrintEngine
	{
		[FieldOffset(0)] public CPipelineEngine Base;
		[FieldOffset(4248)] public int Device;
		[FieldOffset(4256)] public CTimeCode Start;
		[FieldOffset(4288)] public CTimeCode End;

		private CPipelinePrintEngine* Self { get { return (CPipelinePrintEngine*)Unsafe.AsPointer(ref this); } }
		public bool GetPreview() { return Module1.GetPrintEnginePreview(Self); }
		public void SetPreview(bool value) { Module1.SetPrintEnginePreview(Self, value); }
		public int GetPreroll() { return Module1.GetPrintEnginePreroll(Self); }
		public void SetPreroll(int value) { Module1.SetPrintEnginePreroll(Self, value); }
		public int GetEditMode() { return Module1.GetPrintEngineEditMode(Self); }
		public void SetEditMode(CPipelineDeviceMessage.EditMode value) { Module1.SetPrintEngineEditMode(Self, value); }
		public int GetEditFlags() { return Module1.GetPrintEngineEditFlags(Self); }
		public void SetEditFlags(CPipelineDeviceMessage.EditFlags value) { Module1.SetPrintEngineEditFlags(Self, value); }
		public void SetStartTime(CTimeCode value) { Start = value; }
		public void SetEndTime(CTimeCode value) { End = value; }
	}

	[StructLayout(LayoutKind.Explicit, Size = 4252)]
	public unsafe struct CPipelineControlledPlayoutEngine
	{
		[FieldOffset(0)] public CPipelineEngine Base;
		[FieldOffset(4248)] public int Stations;

		public uint GetNumberOfStations() { return Module1.GetControlledPlayoutCount((CPipelineControlledPlayoutEngine*)Unsafe.AsPointer(ref this)); }
	}

	[StructLayout(LayoutKind.Explicit, Size = 4248)]
	public struct CPipelineScheduleEngine { [FieldOffset(0)] public CPipelineEngine Base; }

	[StructLayout(LayoutKind.Explicit, Size = 4248)]
	public struct CPipelineNullEngine { [FieldOffset(0)] public CPipelineEngine Base; }

	/// <summary>
	/// A device on the engine's port: its state, and the preroll kept as its state value.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 24)]
	public struct CPipelineDevice
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public State Current;
		[FieldOffset(20)] public int Value;

		public enum State
		{
			Unknown = 0,
			Stopped = 1,
			Cued = 2,
			Playing = 3,
			Recording = 4,
			Ejected = 5
		}
	}

	/// <summary>
	/// The postroll at +108 and automatic eject at +116, as Module1.RecordMembers.cs reads them.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 120)]
	public struct CPipelineLogDevice { [FieldOffset(0)] public CPipelineDevice Base; }

	/// <summary>
	/// Edit mode at +1144, edit flags at +1148 and preview at +1152, as Module1.RecordMembers.cs reads them.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 1156)]
	public struct CPipelinePrintDevice { [FieldOffset(0)] public CPipelineDevice Base; }

	/// <summary>
	/// A Sony 9-pin command block: command and count byte, command code, data, checksum.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 40)]
	public unsafe struct CPipelineDeviceMessage
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Length;
		[FieldOffset(20)] public fixed byte Bytes[18];

		public enum EditMode
		{
			InsertV12 = (byte)'S',
			InsertV1 = (byte)'P',
			InsertA12 = (byte)'C',
			InsertA2 = (byte)'B',
			InsertA1 = (byte)'A',
			Video = 0x10,
			TimeCode = 0x04,
			Audio2 = 0x02,
			Audio1 = 0x01,
			Crash = 0x00,
			Insert = 0x40,
			Assemble = 0x20
		}

		public enum EditFlags
		{
			None = 0x00,
			DigitalAudio4 = 0x08,
			DigitalAudio3 = 0x04,
			DigitalAudio2 = 0x02,
			DigitalAudio1 = 0x01
		}
	}

	/// <summary>
	/// A trigger: its state, engine, clip, naming convention, duration and metadata.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 44)]
	public struct CPipelineTrigger
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(20)] public State Current;
		[FieldOffset(24)] public int Engine;
		[FieldOffset(28)] public int Clip;
		[FieldOffset(32)] public int Convention;
		[FieldOffset(36)] public int Duration;
		[FieldOffset(40)] public int Metadata;

		public enum State { Waiting = 0, Active = 1, Completed = 2 }
	}

	[StructLayout(LayoutKind.Explicit, Size = 44)]
	public struct CPipelineManualTrigger { [FieldOffset(0)] public CPipelineTrigger Base; }

	[StructLayout(LayoutKind.Explicit, Size = 44)]
	public struct CPipelineBreakTrigger { [FieldOffset(0)] public CPipelineTrigger Base; }

	/// <summary>
	/// A clip: its names, convention, metadata, presentation, state, the frames it holds (three
	/// slots a frame: video, audio, atoms), its media start and identifier.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 104)]
	public struct CPipelineClip
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Path;
		[FieldOffset(20)] public int Tape;
		[FieldOffset(24)] public int Convention;
		[FieldOffset(28)] public int Metadata;
		[FieldOffset(32)] public int Presentation;
		[FieldOffset(36)] public int State;
		[FieldOffset(40)] public int Frames;
		[FieldOffset(44)] public int Capacity;
		[FieldOffset(48)] public int Slots;
		[FieldOffset(52)] public int Reader;
		[FieldOffset(56)] public CTimeCode MediaStart;
		[FieldOffset(88)] public _Guid Identifier;
	}

	/// <summary>
	/// Twelve text fields, one native string each.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 64)]
	public unsafe struct CPipelineMetadata
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public fixed int Fields[12];

		public enum Field { Author, Comment, Copyright, CreationDate, Description, Director, Genre, Information, Keywords, Producer, Title, Pipeline }
	}

	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct CPipelineFileNamingConvention { [FieldOffset(0)] public CObject Base; }

	/// <summary>
	/// The channels of the last metered frame, their average and peak levels in dBFS.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 148)]
	public unsafe struct CPipelineAudioMeter
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Channels;
		[FieldOffset(20)] public fixed float Average[16];
		[FieldOffset(84)] public fixed float Peak[16];

		[StructLayout(LayoutKind.Explicit, Size = 68)]
		public struct Levels
		{
			[FieldOffset(0)] public int Channels;
			[FieldOffset(4)] public fixed float Values[16];
		}
	}
}
