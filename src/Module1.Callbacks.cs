/*
 * Native-to-managed glue for Module1. Callbacks rebuild a managed delegate from the context
 * pointer and pass it error codes or frames, and helpers read and write fields of native
 * structures at fixed byte offsets. Each callback needs context to be a function pointer for the
 * exact delegate type it names. The frame callbacks return the handler's result as an int.
 */
using System;
using System.Runtime.InteropServices;
using Obratia.Dib;

internal unsafe partial class Module1 {

    // forwards a native session error to the managed handler behind the context pointer
    internal static void RaiseSessionError(void* context, int error)
    {
        Obratia.Managed.Pipeline.PipelineEngine.SessionErrorHandler handler =
            (Obratia.Managed.Pipeline.PipelineEngine.SessionErrorHandler)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.Pipeline.PipelineEngine.SessionErrorHandler));
        // The native int is cast to Result unchanged, so a code with no named Result member still
        // arrives as that numeric value.
        handler.Invoke((Obratia.Managed.Result)error);
    }

    // wraps the native frame in the matching managed frame type and hands it to the managed handler
    internal static int DispatchFrameReceived(void* context, CRtpFrame* frame)
    {
        Obratia.Managed.Pipeline.PipelineEngine.FrameReceivedHandler handler =
            (Obratia.Managed.Pipeline.PipelineEngine.FrameReceivedHandler)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.Pipeline.PipelineEngine.FrameReceivedHandler));
        int result;
        // A null frame reaches the handler as null instead of being wrapped.
        if (frame == null)
        {
            result = (int)handler.Invoke(null);
        }
        else if (ObjectGetId((CObject*)frame) == (uint)ClassId.CPipelineAtomFrame)
        {
            result = (int)handler.Invoke(new Obratia.Managed.Pipeline.PipelineAtomFrame((CPipelineAtomFrame*)frame));
        }
        else if (ObjectGetId((CObject*)frame) == (uint)ClassId.CPipelineSonyFrame)
        {
            result = (int)handler.Invoke(new Obratia.Managed.Pipeline.PipelineSonyFrame((CPipelineSonyFrame*)frame));
        }
        else if (ObjectGetId((CObject*)frame) == (uint)ClassId.CPipelinePcmAudioFrame)
        {
            result = (int)handler.Invoke(new Obratia.Managed.Pipeline.PipelinePcmAudioFrame((CPipelinePcmAudioFrame*)frame));
        }
        else
        {
            // A frame whose class id matches none of the three pipeline frame classes goes through
            // RtpFrame.Create; the ids are tested in order, and ObjectGetId is called again for
            // each test.
            result = (int)handler.Invoke(Obratia.Managed.Net.RtpFrame.Create(frame));
        }
        return result;
    }

    internal static int ReadHeaderValue(EmbeddedHeader* header)
    {
        // Reads a 32-bit int four bytes past the header start, so the pointer must cover at least
        // eight bytes.
        return *(int*)((byte*)header + 4);
    }

    internal static void ReleaseEmbedded(EmbeddedHeader* header)
    {
        // Both calls act on the object sixteen bytes into the header, and dispose runs before
        // release so the release is the last use of it.
        EmbeddedHeaderDispose((EmbeddedHeader*)((byte*)header + 16));
        ObjectRelease((CObject*)((byte*)header + 16));
    }

    internal static int HandlePipelineVideoFrame(void* context, CRtpFrame* frame)
    {
        Obratia.Managed.PipelineFramework.PipelineFrameDelegate handler =
            (Obratia.Managed.PipelineFramework.PipelineFrameDelegate)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.PipelineFramework.PipelineFrameDelegate));
        // The frame goes to the handler as a raw pointer, and only the frame type differs from the
        // audio variant.
        return (int)handler.Invoke(Obratia.Managed.PipelineFramework.PipelineFrameType.PipelineFrameVideo, frame);
    }

    internal static int HandlePipelineAudioFrame(void* context, CRtpFrame* frame)
    {
        Obratia.Managed.PipelineFramework.PipelineFrameDelegate handler =
            (Obratia.Managed.PipelineFramework.PipelineFrameDelegate)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.PipelineFramework.PipelineFrameDelegate));
        return (int)handler.Invoke(Obratia.Managed.PipelineFramework.PipelineFrameType.PipelineFrameAudio, frame);
    }

    /// <summary>
    /// Writes a single bool at byte offset 28 of the client; nothing in this class reads it back.
    /// </summary>
    internal static void SetWebCamOpen(CWebCamClient* client, bool newValue)
    {
        *(bool*)((byte*)client + 28) = newValue;
    }

    /// <summary>
    /// Reads the same int at byte offset 376 that SetWebCamFormat writes, so a set is seen by the
    /// next get.
    /// </summary>
    internal static int GetWebCamFormat(CWebCamClient* client)
    {
        return *(int*)((byte*)client + 376);
    }

    internal static void SetWebCamFormat(CWebCamClient* client, int format)
    {
        *(int*)((byte*)client + 376) = format;
    }

    // destroys the client and frees its memory when the lowest flag bit is set
    internal static void* ReleaseWebCamClient(CWebCamClient* client, uint flags)
    {
        WebCamClientDispose(client);
        // Bit 0 alone decides the free: flags 1 or 3 dispose and delete, while flags 0 or 2 only
        // dispose.
        if ((flags & 1u) != 0u)
        {
            delete(client);
        }
        // The same address is returned either way, and after a delete it must not be dereferenced.
        return client;
    }

    internal static int HandleWebCamVideoFrame(void* context, CRtpFrame* frame)
    {
        Obratia.Managed.WebCamFramework.WebCamFrameDelegate handler =
            (Obratia.Managed.WebCamFramework.WebCamFrameDelegate)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.WebCamFramework.WebCamFrameDelegate));
        // The frame pointer is passed on unwrapped, tagged as video, while the audio variant
        // differs only in its tag.
        return (int)handler.Invoke(Obratia.Managed.WebCamFramework.WebCamFrameType.WebCamFrameVideo, frame);
    }

    internal static int HandleWebCamAudioFrame(void* context, CRtpFrame* frame)
    {
        Obratia.Managed.WebCamFramework.WebCamFrameDelegate handler =
            (Obratia.Managed.WebCamFramework.WebCamFrameDelegate)Marshal.GetDelegateForFunctionPointer(
                new IntPtr(context), typeof(Obratia.Managed.WebCamFramework.WebCamFrameDelegate));
        return (int)handler.Invoke(Obratia.Managed.WebCamFramework.WebCamFrameType.WebCamFrameAudio, frame);
    }
}
