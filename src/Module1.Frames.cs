/*
 * Wraps capture and PCM data as reference-counted frame records on the native heap and reads their
 * fields back out for callers. FrameCreate copies a managed byte array into a native buffer, and
 * FrameDispose frees that buffer and the frame's atom chain once ObjectRelease runs for the last
 * reference. Each client follows the order Create, Open, Close, Destroy. Open connects a
 * CaptureDevice, stores it in Attached under the record's address, and forwards its frames to the
 * stored callback; SessionClose later removes and closes it. The audio meter keeps per-channel
 * levels for up to 16 channels: a frame is processed into them, and GetLevels copies them out.
 */
using System;
using Obratia.Dib;
using Obratia.Managed.WebCamFramework;
using Obratia.Stubs;
using MediaAudio = Obratia.Managed.Media.AudioFormat;
using MediaType = Obratia.Managed.Net.RtpFrame.MediaType;
using Result = Obratia.Managed.Result;

/// <summary>
/// Frames and atoms, the frame and webcam clients, and the audio meter.
/// </summary>
internal unsafe partial class Module1
{
	#region Frames
	internal static CRtpFrame* FrameCreate(ClassId id, int mediaType, byte[] data, int timeCode)
	{
		// The record comes from zeroed heap memory with one reference, so a null data array leaves
		// Buffer and Length at 0.
		CRtpFrame* frame = ObjectCreate<CRtpFrame>(id);
		frame->MediaType = mediaType;
		frame->TimeCode = timeCode;
		if (data != null)
			FrameSetBuffer(frame, data);
		return frame;
	}

	private static void FrameSetBuffer(CRtpFrame* frame, byte[] data)
	{
		// delete ignores a null pointer, so a fresh frame's zero Buffer is fine. The address fits
		// in an int field because the heap lies below 2 GiB.
		delete((void*)frame->Buffer);
		byte* buffer = (byte*)@new((uint)data.Length);
		data.CopyTo(new Span<byte>(buffer, data.Length));
		frame->Buffer = (int)buffer;
		frame->Length = data.Length;
	}

	private static void FrameDispose(CRtpFrame* frame)
	{
		delete((void*)frame->Buffer);
		// Zeroing the field means a second dispose frees nothing twice.
		frame->Buffer = 0;
		// Dropping the head atom's reference cascades, because each atom's release drops its own
		// Next.
		ReleaseSlot(&frame->Atoms);
	}

	/// <summary>
	/// Makes the target a copy of the source frame: its data, timecode, format and atoms.
	/// </summary>
	private static void FrameCopy(CRtpFrame* target, CRtpFrame* source)
	{
		if (target == null || source == null)
			return;
		// The source bytes are copied to a managed array before FrameSetBuffer frees the target's
		// old buffer, so this still works when target and source are the same frame.
		FrameSetBuffer(target, new ReadOnlySpan<byte>((void*)source->Buffer, source->Length).ToArray());
		target->MediaType = source->MediaType;
		target->TimeCode = source->TimeCode;
		target->Format = source->Format;
		target->Channels = source->Channels;
		target->Rate = source->Rate;
		// Atoms are shared, not copied. HoldSlot adds the new reference before releasing the old
		// one, so a chain held by both frames is never freed in between.
		HoldSlot(&target->Atoms, (CObject*)source->Atoms);
	}

	internal static int RtpFrameGetMediaType(CRtpFrame* frame)
	{
		return frame->MediaType;
	}

	/// <summary>
	/// The application frame's four-character tag: 'atom' or 'sony'.
	/// </summary>
	internal static uint ApplicationFrameGetSize(CPipelineApplicationFrame* frame)
	{
		// The tag is kept in the frame's Format field.
		return ((CRtpFrame*)frame)->Format;
	}

	internal static CAtom* AtomCreate(ClassId id, uint type, byte[] data)
	{
		CAtom* atom = ObjectCreate<CAtom>(id);
		atom->Type = type;
		atom->Data = (int)@new((uint)data.Length);
		atom->Length = data.Length;
		data.CopyTo(new Span<byte>((void*)atom->Data, data.Length));
		return atom;
	}

	/// <summary>
	/// The frame's atom of the type, with a reference for the caller, or null.
	/// </summary>
	internal static CAtom* PipelineAtomFrameGetAtom(CPipelineAtomFrame* frame, uint type)
	{
		// Walks the singly linked chain from its head; with duplicate types, the first match wins.
		for (CAtom* atom = (CAtom*)((CRtpFrame*)frame)->Atoms; atom != null; atom = (CAtom*)atom->Next)
		{
			if (atom->Type == type)
			{
				// The caller owns this added reference and must drop it with ObjectDestroy.
				ObjectAddRef((CObject*)atom);
				return atom;
			}
		}
		return null;
	}

	internal static void* PipelineFrameGetBuffer(CRtpFrame* frame) { return (void*)frame->Buffer; }
	internal static int PipelineFrameGetLength(CRtpFrame* frame) { return frame->Length; }
	/// <summary>
	/// Drops one reference; the frame is freed only when the last one goes.
	/// </summary>
	internal static void PipelineFrameRelease(CRtpFrame* frame) { ObjectDestroy((CObject*)frame); }
	internal static void* WebCamFrameGetBuffer(CRtpFrame* frame) { return (void*)frame->Buffer; }
	internal static int WebCamFrameGetLength(CRtpFrame* frame) { return frame->Length; }
	internal static uint WebCamFrameGetVideoFormat(CRtpFrame* frame) { return frame->Format; }
	internal static void WebCamFrameRelease(CRtpFrame* frame) { ObjectDestroy((CObject*)frame); }
	#endregion

	#region Frame client
	/// <summary>
	/// A frame client on the host's device; no host, no client.
	/// </summary>
	internal static _Pipeline* PipelineCreate(sbyte* host, _PipelineTimeBase timeBase, void* callback)
	{
		// A null pointer or an empty string both count as no host.
		if (host == null || *host == 0)
			return null;
		_Pipeline* p = ObjectCreate<_Pipeline>(ClassId.CPipelineFrameClient);
		SetStringSlot(&p->Host, host);
		p->TimeBase = timeBase;
		p->Callback = callback;
		return p;
	}

	/// <summary>
	/// Starts the device's session: each video and audio frame goes to the callback, whose
	/// receiver releases it.
	/// </summary>
	internal static int PipelineOpen(_Pipeline* p)
	{
		// Attached is keyed by the record's address, so a second Open without Close is refused.
		if (Attached.ContainsKey((int)p))
			return (int)Result.INVALID_OPERATION;
		CaptureDevice device = CaptureDevice.Connect(StringText(p->Host));
		Attached[(int)p] = device;
		void* callback = p->Callback;
		// The callback is copied to a local first, so the lambda reads nothing from the record.
		device.Open(29.97, frame =>
		{
			if (frame.Kind != DeviceFrameKind.Video && frame.Kind != DeviceFrameKind.Audio)
				return;
			// The device's frame number becomes the record's timecode. Video becomes an RTP video
			// frame and audio a PCM audio frame.
			CRtpFrame* record = FrameCreate(frame.Kind == DeviceFrameKind.Video ? ClassId.CRtpVideoFrame : ClassId.CPipelinePcmAudioFrame, (int)(frame.Kind == DeviceFrameKind.Video ? MediaType.Video : MediaType.Audio), frame.Data, frame.Number);
			if (frame.Kind == DeviceFrameKind.Video)
				HandlePipelineVideoFrame(callback, record);
			else
				HandlePipelineAudioFrame(callback, record);
		});
		return 0;
	}

	internal static int PipelineClose(_Pipeline* p) { return SessionClose((int)p); }
	internal static void PipelineDestroy(_Pipeline* p) { ObjectDestroy((CObject*)p); }

	private static void PipelineClientDispose(_Pipeline* p)
	{
		// The result is ignored, since a client that was never opened has no session to end.
		SessionClose((int)p);
		ReleaseSlot(&p->Host);
	}
	#endregion

	#region Webcam client
	/// <summary>
	/// A webcam client on the host's device, sending the presentation's format: "H264" or
	/// "MPEG4". No host, or another presentation, gives no client.
	/// </summary>
	internal static _WebCam* WebCamCreate(sbyte* host, sbyte* presentation, void* callback)
	{
		if (host == null || *host == 0 || presentation == null)
			return null;
		WebCamFrame.WebCamVideoFormat format;
		// Parsing ignores case, so "h264" gives H264. IsDefined rejects numeric strings such as
		// "7", which TryParse would accept as undefined values.
		if (!Enum.TryParse(new string(presentation), true, out format) || !Enum.IsDefined(format))
			return null;
		CWebCamClient* client = ObjectCreate<CWebCamClient>(ClassId.CWebCamClient);
		SetStringSlot(&client->Host, host);
		client->Callback = callback;
		SetWebCamFormat(client, (int)format);
		return (_WebCam*)client;
	}

	internal static int WebCamOpen(_WebCam* handle)
	{
		CWebCamClient* client = (CWebCamClient*)handle;
		if (Attached.ContainsKey((int)client))
			return (int)Result.INVALID_OPERATION;
		CaptureDevice device = CaptureDevice.Connect(StringText(client->Host));
		Attached[(int)client] = device;
		SetWebCamOpen(client, true);
		void* callback = client->Callback;
		uint format = (uint)GetWebCamFormat(client);
		device.Open(29.97, frame =>
		{
			if (frame.Kind != DeviceFrameKind.Video)
				return;
			// Every payload gets the prefix chosen by format, so a 1000-byte H264 payload becomes
			// 1005 bytes and any other becomes 1004.
			byte[] start = format == (uint)WebCamFrame.WebCamVideoFormat.H264 ? new byte[] { 0, 0, 0, 1, 0x65 } : new byte[] { 0, 0, 1, 0xB6 };
			byte[] data = new byte[start.Length + frame.Data.Length];
			start.CopyTo(data, 0);
			frame.Data.CopyTo(data, start.Length);
			CRtpFrame* record = FrameCreate(ClassId.CRtpVideoFrame, (int)MediaType.Video, data, frame.Number);
			record->Format = format;
			HandleWebCamVideoFrame(callback, record);
		});
		return 0;
	}

	internal static int WebCamClose(_WebCam* handle)
	{
		// The open flag is cleared even when no session is open, in which case this returns
		// BAD_ORDER_ERROR.
		SetWebCamOpen((CWebCamClient*)handle, false);
		return SessionClose((int)handle);
	}

	internal static void WebCamDestroy(_WebCam* handle)
	{
		ObjectDestroy((CObject*)handle);
	}

	/// <summary>
	/// Closes the client's session and lets go of its host.
	/// </summary>
	internal static void WebCamClientDispose(CWebCamClient* client)
	{
		SessionClose((int)client);
		ReleaseSlot(&client->Host);
	}
	#endregion

	#region Audio meter
	internal static CPipelineAudioMeter* AudioMeterCreate()
	{
		CPipelineAudioMeter* meter = ObjectCreate<CPipelineAudioMeter>(ClassId.CPipelineAudioMeter);
		// float.MinValue marks "no level", matching what Decibels gives for silence.
		for (int i = 0; i < 16; i++)
			meter->Average[i] = meter->Peak[i] = float.MinValue;
		return meter;
	}

	private static float Decibels(double level)
	{
		// For example, level 0.5 gives about -6.02 and level 1.0 gives 0; zero or less gives
		// float.MinValue.
		return level > 0 ? (float)(20 * Math.Log10(level)) : float.MinValue;
	}

	/// <summary>
	/// Measures a 16-bit little-endian PCM frame: per channel, the RMS average and the peak, in dBFS.
	/// </summary>
	internal static int AudioMeterProcessFrame(CPipelineAudioMeter* meter, CPipelinePcmAudioFrame* pcm)
	{
		CRtpFrame* frame = (CRtpFrame*)pcm;
		if (frame == null)
			return (int)Result.ARGUMENT_NULL;
		if (frame->Format != (uint)MediaAudio.Int16Little)
			return (int)Result.NOT_SUPPORTED;
		int channels = frame->Channels;
		if (channels < 1 || channels > 16)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		short* samples = (short*)frame->Buffer;
		// This is whole interleaved frames: 4002 bytes in stereo is 2001 samples, or 1000 frames,
		// and the odd trailing sample is skipped.
		int count = frame->Length / 2 / channels;
		// Slots above the channel count keep their earlier values.
		meter->Channels = channels;
		for (int c = 0; c < channels; c++)
		{
			double sum = 0, peak = 0;
			for (int i = 0; i < count; i++)
			{
				// Samples interleave, so channel c of frame i sits at i*channels+c. Dividing by
				// 32768 maps -32768 to -1.0, so full scale reads 0 dB.
				double value = samples[i * channels + c] / 32768.0;
				sum += value * value;
				peak = Math.Max(peak, Math.Abs(value));
			}
			// RMS is the square root of the mean square; an empty frame gives float.MinValue.
			meter->Average[c] = Decibels(count == 0 ? 0 : Math.Sqrt(sum / count));
			meter->Peak[c] = Decibels(peak);
		}
		return 0;
	}

	internal static void AudioMeterGetLevels(CPipelineAudioMeter* meter, CPipelineAudioMeter.Levels* average, CPipelineAudioMeter.Levels* peak)
	{
		// All 16 slots are copied whatever the channel count, and either output may be null.
		for (int c = 0; c < 16; c++)
		{
			if (average != null)
				average->Values[c] = meter->Average[c];
			if (peak != null)
				peak->Values[c] = meter->Peak[c];
		}
		if (average != null)
			average->Channels = meter->Channels;
		if (peak != null)
			peak->Channels = meter->Channels;
	}
	#endregion
}
