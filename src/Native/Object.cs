using System;
using System.Runtime.InteropServices;

namespace Obratia.Dib
{
	/// <summary>
	/// Class ids of the native records: four-character tags, read back with ObjectGetId.
	/// </summary>
	public enum ClassId : uint
	{
		CString = 0x73747220, // 'str '
		CPipelineClipEvent = 0x70636C65, // 'pcle'
		CPipelineWriterEvent = 0x70777265, // 'pwre'
		CPipelineLogDeviceTapeEvent = 0x706C7465, // 'plte'
		CPipelineDeviceManualEvent = 0x70646D65, // 'pdme'
		CPipelineDeviceDisconnectedEvent = 0x70646465, // 'pdde'
		CPipelineDeviceFailedEvent = 0x70646665, // 'pdfe'
		CPipelineDeviceLocalEvent = 0x70646C65, // 'pdle'
		CPipelineDeviceRecordInhibitEvent = 0x70647265, // 'pdre'
		CPipelineDeviceTapeOutEvent = 0x70647465, // 'pdte'
		CPipelinePresentation = 0x70707265, // 'ppre'
		CPipelineQuickTimePresentation = 0x70717470, // 'pqtp'
		CPipelineTriggerEngine = 0x70747265, // 'ptre'
		CPipelineLogEngine = 0x706C6F65, // 'ploe'
		CPipelineScheduleEngine = 0x70736365, // 'psce'
		CPipelinePrintEngine = 0x7070656E, // 'ppen'
		CPipelineControlledPlayoutEngine = 0x70637065, // 'pcpe'
		CPipelineNullEngine = 0x706E7565, // 'pnue'
		CPipelineLogDevice = 0x706C6F64, // 'plod'
		CPipelinePrintDevice = 0x70707264, // 'pprd'
		CPipelineDeviceMessage = 0x70646D73, // 'pdms'
		CPipelineManualTrigger = 0x706D7472, // 'pmtr'
		CPipelineBreakTrigger = 0x70627472, // 'pbtr'
		CPipelineClip = 0x70636C70, // 'pclp'
		CPipelineMetadata = 0x706D6574, // 'pmet'
		CPipelineAudioMeter = 0x70616D74, // 'pamt'
		CRtpVideoFrame = 0x72767066, // 'rvpf'
		CPipelinePcmAudioFrame = 0x70706166, // 'ppaf'
		CPipelineAtomFrame = 0x70617466, // 'patf'
		CPipelineSonyFrame = 0x70736F66, // 'psof'
		CAtom = 0x61746F6D, // 'atom'
		CDefaultAtom = 0x64617466, // 'datf'
		CWebCamClient = 0x7763616D, // 'wcam'
		CPipelineFrameClient = 0x7066636C, // 'pfcl'
	}

	/// <summary>
	/// The head of every record: class id, reference count, and the owner and depth of its lock.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct CObject
	{
		[FieldOffset(0)] public ClassId Id;
		[FieldOffset(4)] public int References;
		[FieldOffset(8)] public int LockOwner;
		[FieldOffset(12)] public int LockDepth;
	}

	/// <summary>
	/// A string held twice, as ANSI and as UTF-16, both null-terminated on the native heap.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct CString
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Length;
		[FieldOffset(20)] public int Ansi;
		[FieldOffset(24)] public int Wide;
	}

	[StructLayout(LayoutKind.Explicit, Size = 24)]
	public struct CByteArray
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Length;
		[FieldOffset(20)] public int Data;
	}

	[StructLayout(LayoutKind.Explicit, Size = 8)]
	public struct StringHolder { }

	[StructLayout(LayoutKind.Explicit, Size = 8)]
	public struct ByteArrayHolder { }

	/// <summary>
	/// A GUID in its 16 raw bytes, owned outright by whoever holds it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	public struct _Guid
	{
		public System.Guid Value;
	}

	public struct Rational16 { public short Numerator, Denominator; }
	public struct Rational32 { public int Numerator, Denominator; }
	public struct Rational64 { public long Numerator, Denominator; }

	/// <summary>
	/// A timecode: its rate as scale/duration, the whole frames per second, drop-frame counting,
	/// and the frame number it holds.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public struct CTimeCode
	{
		[FieldOffset(0)] public long Scale;
		[FieldOffset(8)] public long Duration;
		[FieldOffset(16)] public int Modulus;
		[FieldOffset(20)] public bool Drop;
		[FieldOffset(24)] public int Frames;
	}

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CEvent
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Code;
	}

	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct CPipelineClipEvent
	{
		[FieldOffset(0)] public CEvent Base;
		[FieldOffset(20)] public int Clip;
	}

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelineWriterEvent
	{
		[FieldOffset(0)] public CPipelineClipEvent Base;
		[FieldOffset(32)] public double Progress;
		[FieldOffset(40)] public bool Cancelled;
	}

	/// <summary>
	/// The tape's name at +20, Accepted at +24 and Rejected at +25, as Module1.RecordMembers.cs reads them.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct CPipelineLogDeviceTapeEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 24)]
	public struct CPipelineDeviceManualEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineDeviceDisconnectedEvent { [FieldOffset(0)] public CEvent Base; }

	/// <summary>
	/// The reason is the event's code.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineDeviceFailedEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineDeviceLocalEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineDeviceRecordInhibitEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineDeviceTapeOutEvent { [FieldOffset(0)] public CEvent Base; }

	[StructLayout(LayoutKind.Explicit, Size = 20)]
	public struct CPipelineClipPlayingEvent { [FieldOffset(0)] public CEvent Base; }
}
