using System.Runtime.InteropServices;

namespace Obratia.Dib
{
	/// <summary>
	/// A frame: media type, buffer and length, the timecode's frame number, its four-character
	/// format (codec, sample format or application tag), channels and rate, and its atoms.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CRtpFrame
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int MediaType;
		[FieldOffset(20)] public int Buffer;
		[FieldOffset(24)] public int Length;
		[FieldOffset(28)] public int TimeCode;
		[FieldOffset(32)] public uint Format;
		[FieldOffset(36)] public int Channels;
		[FieldOffset(40)] public int Rate;
		[FieldOffset(44)] public int Atoms;
	}

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CRtpVideoFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CRtpAudioFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CRtpApplicationFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelinePcmAudioFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelineApplicationFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelineAtomFrame { [FieldOffset(0)] public CRtpFrame Base; }

	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct CPipelineSonyFrame { [FieldOffset(0)] public CRtpFrame Base; }

	/// <summary>
	/// An atom: its type, and its data. An atom frame keeps its atoms in a chain through Next.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public struct CAtom
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public uint Type;
		[FieldOffset(20)] public int Length;
		[FieldOffset(24)] public int Data;
		[FieldOffset(28)] public int Next;
	}

	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public struct CDefaultAtom { [FieldOffset(0)] public CAtom Base; }

	public enum _PipelineTimeBase
	{
		Auto = 0,
		DeviceTimeCode = 1,
		ReferenceTimeCode = 2,
		InputTimeCode = 3,
		InternalClock = 4,
		ComputerClock = 5,
		ChannelOne = 6,
	}

	/// <summary>
	/// A frame client: the host it opened, its time base, and the managed frame callback.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public unsafe struct _Pipeline
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Host;
		[FieldOffset(20)] public _PipelineTimeBase TimeBase;
		[FieldOffset(24)] public void* Callback;
	}

	/// <summary>
	/// The handle WebCamCreate gives out: a CWebCamClient.
	/// </summary>
	public struct _WebCam { }

	/// <summary>
	/// A webcam client: host, managed frame callback, the open flag at +28 and the video format at
	/// +376, as Module1.Callbacks.cs reads them.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 380)]
	public unsafe struct CWebCamClient
	{
		[FieldOffset(0)] public CObject Base;
		[FieldOffset(16)] public int Host;
		[FieldOffset(20)] public void* Callback;
		[FieldOffset(28)] public bool Open;
	}
}
