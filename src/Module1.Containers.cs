using System;
using System.Runtime.InteropServices;
using Obratia.Dib;
using Obratia.Managed.Pipeline;
using MediaAudio = Obratia.Managed.Media.AudioFormat;
using MediaVideo = Obratia.Managed.Media.VideoFormat;
using VideoCategory = Obratia.Managed.Pipeline.PipelineQuickTimePresentation.VideoCategory;

/// <summary>
/// The QuickTime presentation's format descriptions, and what each container takes.
/// </summary>
internal unsafe partial class Module1
{
	#region QuickTime presentation
	internal static CPipelineQuickTimePresentation* QuickTimePresentationCreate()
	{
		CPipelineQuickTimePresentation* p = ObjectCreate<CPipelineQuickTimePresentation>(ClassId.CPipelineQuickTimePresentation);
		SetQuickTimeFormat(p, (uint)MediaVideo.YUV422);
		SetQuickTimeFrameRate(p, 29.97);
		return p;
	}

	/// <summary>
	/// Each category by the start of the format's name, in the order they are tried.
	/// </summary>
	private static readonly (string Prefix, VideoCategory Category)[] Categories =
	{
		("YUV", VideoCategory.YUV), ("DVCProHD", VideoCategory.DVCProHD), ("DVCPro", VideoCategory.DVCPro),
		("DVC25Pro", VideoCategory.DVCPro), ("DVC", VideoCategory.DV), ("DVS", VideoCategory.DV), ("IMX", VideoCategory.IMX),
		("ProRes", VideoCategory.ProRes), ("DNxHD", VideoCategory.DNxHD), ("MJPEG", VideoCategory.MJPEG),
		("MPEG2IFrame", VideoCategory.IFrameMpeg2), ("AVCIntra", VideoCategory.AVCIntra), ("XDCAM", VideoCategory.Mpeg2LongGOP),
	};

	/// <summary>
	/// The frame size a format's name states (1080i, 1080p, 720p, PAL, NTSC), or false.
	/// </summary>
	private static bool FormatResolution(string name, out PipelinePresentation.Horizontal horizontal, out PipelinePresentation.Vertical vertical)
	{
		(string Part, PipelinePresentation.Horizontal Horizontal, PipelinePresentation.Vertical Vertical)[] sizes =
		{
			("1080i", PipelinePresentation.Horizontal.S1920, PipelinePresentation.Vertical.i1080),
			("1080p", PipelinePresentation.Horizontal.S1920, PipelinePresentation.Vertical.p1080),
			("720p", PipelinePresentation.Horizontal.S1280, PipelinePresentation.Vertical.p720),
			("PAL", PipelinePresentation.Horizontal.A720, PipelinePresentation.Vertical.i576),
			("NTSC", PipelinePresentation.Horizontal.A720, PipelinePresentation.Vertical.i486),
		};
		foreach (var size in sizes)
		{
			if (name != null && name.Contains(size.Part))
			{
				horizontal = size.Horizontal;
				vertical = size.Vertical;
				return true;
			}
		}
		horizontal = PipelinePresentation.Horizontal.Unknown;
		vertical = PipelinePresentation.Vertical.Unknown;
		return false;
	}

	/// <summary>
	/// The description of the presentation's video: its format, the size its name states, its rate,
	/// category and the format's name as quality. The caller owns it.
	/// </summary>
	internal static CPipelineQuickTimePresentation.VideoFormat* QuickTimeGetVideoFormat(CPipelineQuickTimePresentation* p)
	{
		CPipelineQuickTimePresentation.VideoFormat* format = (CPipelineQuickTimePresentation.VideoFormat*)@new((uint)sizeof(CPipelineQuickTimePresentation.VideoFormat));
		string name = Enum.GetName(typeof(MediaVideo), (int)p->Format) ?? "";
		PipelinePresentation.Horizontal horizontal;
		PipelinePresentation.Vertical vertical;
		FormatResolution(name, out horizontal, out vertical);
		format->Codec = p->Format;
		format->Horizontal = (uint)horizontal;
		format->Vertical = (uint)vertical;
		format->Rate = p->FrameRate;
		foreach (var category in Categories)
		{
			if (name.StartsWith(category.Prefix, StringComparison.Ordinal))
			{
				format->Category = (int)category.Category;
				break;
			}
		}
		for (int i = 0; i < name.Length && i < 31; i++)
			format->Quality[i] = (sbyte)name[i];
		return format;
	}

	private static sbyte* pcmQuality;

	/// <summary>
	/// The description of the presentation's audio: the device's PCM, 16-bit little-endian. The
	/// caller owns it.
	/// </summary>
	internal static CPipelineQuickTimePresentation.AudioFormat* QuickTimeGetAudioFormat(CPipelineQuickTimePresentation* p)
	{
		if (pcmQuality == null)
			pcmQuality = (sbyte*)Marshal.StringToHGlobalAnsi("16-bit");
		CPipelineQuickTimePresentation.AudioFormat* format = (CPipelineQuickTimePresentation.AudioFormat*)@new((uint)sizeof(CPipelineQuickTimePresentation.AudioFormat));
		format->Codec = (uint)MediaAudio.Int16Little;
		format->Channels = Obratia.Stubs.CaptureDevice.AudioChannels;
		format->Rate = Obratia.Stubs.CaptureDevice.AudioRate;
		format->Category = (int)PipelineQuickTimePresentation.AudioCategory.PCM;
		format->Quality = pcmQuality;
		return format;
	}
	#endregion

	#region Container support
	/// <summary>
	/// A container's rule: the format is one it takes, the frame size is a named one and the one
	/// the format's name states, and the rate is one SetQuickTimeFrameRate takes.
	/// </summary>
	private static bool VideoRule(bool takesFormat, uint format, uint horizontal, uint vertical, double rate)
	{
		CPipelineQuickTimePresentation scratch = default;
		PipelinePresentation.Horizontal h;
		PipelinePresentation.Vertical v;
		if (FormatResolution(Enum.GetName(typeof(MediaVideo), (int)format), out h, out v) && ((uint)h != horizontal || (uint)v != vertical))
			return false;
		return takesFormat && horizontal != 0 && vertical != 0
			&& Enum.IsDefined(typeof(PipelinePresentation.Horizontal), (int)horizontal)
			&& Enum.IsDefined(typeof(PipelinePresentation.Vertical), (int)vertical)
			&& SetQuickTimeFrameRate(&scratch, rate) == 0;
	}

	private static bool FormatNamed(uint format, params string[] prefixes)
	{
		string name = Enum.GetName(typeof(MediaVideo), (int)format);
		return name != null && Array.Exists(prefixes, prefix => name.StartsWith(prefix, StringComparison.Ordinal));
	}

	private static bool AudioRule(bool takesFormat, int channels, int maximumChannels, int rate, params int[] rates)
	{
		return takesFormat && channels >= 1 && channels <= maximumChannels && Array.IndexOf(rates, rate) >= 0;
	}

	/// <summary>
	/// QuickTime: the formats SetQuickTimeFormat stores.
	/// </summary>
	internal static bool TimeBaseMatchesDouble(uint format, uint horizontal, uint vertical, double rate)
	{
		CPipelineQuickTimePresentation scratch = default;
		return VideoRule(SetQuickTimeFormat(&scratch, format) == 0, format, horizontal, vertical, rate);
	}

	/// <summary>
	/// QuickTime: the device's PCM formats, up to 16 channels, at 44.1 or 48 kHz.
	/// </summary>
	internal static bool TimeBaseMatchesInts(uint format, int channels, int rate)
	{
		return AudioRule(Enum.IsDefined(typeof(Obratia.Managed.PipelineFramework.Pipeline.PipelineAudioFormat), (int)format), channels, 16, rate, 44100, 48000);
	}

	/// <summary>
	/// TIFO: the device's own formats (Obratia.Managed.PipelineFramework.Pipeline.PipelineVideoFormat).
	/// </summary>
	internal static bool TimeBaseApproxDouble(uint format, uint horizontal, uint vertical, double rate)
	{
		return VideoRule(Enum.IsDefined(typeof(Obratia.Managed.PipelineFramework.Pipeline.PipelineVideoFormat), (int)format), format, horizontal, vertical, rate);
	}

	internal static bool TimeBaseApproxInts(uint format, int channels, int rate)
	{
		return AudioRule(Enum.IsDefined(typeof(Obratia.Managed.PipelineFramework.Pipeline.PipelineAudioFormat), (int)format), channels, 16, rate, 48000);
	}

	/// <summary>
	/// MXF OP-1a: the MXF families (IMX, XDCAM, DV and DVCPro, DNxHD, AVC-Intra, MPEG2 I-frame).
	/// </summary>
	internal static bool RationalMatchesDoubleA(uint format, uint horizontal, uint vertical, double rate)
	{
		return VideoRule(FormatNamed(format, "IMX", "XDCAM", "DVC", "DVS", "DNxHD", "AVCIntra", "MPEG2IFrame"), format, horizontal, vertical, rate);
	}

	/// <summary>
	/// MXF OP-1a audio: little-endian PCM, up to 8 channels, at 48 kHz.
	/// </summary>
	internal static bool RationalMatchesIntsA(uint format, int channels, int rate)
	{
		return AudioRule(format == (uint)MediaAudio.Int16Little || format == (uint)MediaAudio.Int24Little, channels, 8, rate, 48000);
	}

	/// <summary>
	/// MXF OP-Atom: one essence a file; DNxHD, DV and DVCPro, IMX and AVC-Intra.
	/// </summary>
	internal static bool RationalMatchesDoubleB(uint format, uint horizontal, uint vertical, double rate)
	{
		return VideoRule(FormatNamed(format, "DNxHD", "DVC", "DVS", "IMX", "AVCIntra"), format, horizontal, vertical, rate);
	}

	/// <summary>
	/// MXF OP-Atom audio: one channel a file, little-endian PCM at 48 kHz.
	/// </summary>
	internal static bool RationalMatchesIntsB(uint format, int channels, int rate)
	{
		return AudioRule(format == (uint)MediaAudio.Int16Little || format == (uint)MediaAudio.Int24Little, channels, 1, rate, 48000);
	}
	#endregion

	#region Containers and storage
	internal static void PipelineContainerSetName(CPipelineContainer* container, sbyte* name)
	{
		SetStringSlot(&container->Name, name);
	}

	internal static int MovContainerGetTrackCount(CPipelineMovContainer* container) { return container->Base.Tracks; }
	internal static void MovContainerSetTrackCount(CPipelineMovContainer* container, int value) { container->Base.Tracks = value; }
	internal static TifoVersion TifoContainerGetVersion(CPipelineTifoContainer* container) { return (TifoVersion)container->Base.Version; }
	internal static void TifoContainerSetVersion(CPipelineTifoContainer* container, TifoVersion value) { container->Base.Version = (int)value; }

	internal static void NetworkAttachedStorageSetPath(CPipelineNetworkAttachedStorage* storage, sbyte* path)
	{
		SetStringSlot(&storage->Path, path);
	}
	#endregion
}
