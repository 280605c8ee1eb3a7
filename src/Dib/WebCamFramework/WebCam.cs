/*
 * Wraps a native camera the same way Pipeline wraps a pipeline. The private constructor copies
 * host and presentation to ANSI buffers, registers WebCamFrameFunction with WebCamCreate, and then
 * frees both buffers. Create returns null when no native handle came back. Open, Close and Destroy
 * forward the handle, returning UNSPECIFIED_ERROR once it is null. Incoming frames are routed by
 * type to the video or audio callback inside a new WebCamFrame.
 */
using System;
using System.Runtime.InteropServices;
using Obratia.Dib;

namespace Obratia.Dib.WebCamFramework
{
    public class WebCam
    {
        unsafe public delegate Result WebCamCallback(object context, WebCamFrame frame);

        unsafe private _WebCam *webCam;

        private object context;
        /// <summary>
        /// Held in a field so the garbage collector keeps the delegate alive while native code may
        /// still call through its function pointer.
        /// </summary>
        private WebCamFrameDelegate frameDelegate;
        private WebCamCallback videoFrameDelegate;
        private WebCamCallback audioFrameDelegate;

        unsafe private WebCam(string host, string presentation, object context)
        {
            sbyte *host8 = (sbyte *) Marshal.StringToHGlobalAnsi(host);
            sbyte *presentation8 = (sbyte *) Marshal.StringToHGlobalAnsi(presentation);
            frameDelegate = new WebCamFrameDelegate(WebCamFrameFunction);
            IntPtr frameProc = Marshal.GetFunctionPointerForDelegate(frameDelegate);
            this.webCam = (_WebCam *) WebCamModuleLibrary.WebCamCreate(host8, presentation8, (void *) frameProc);
            this.context = context;
            Marshal.FreeHGlobal((IntPtr) host8);
            Marshal.FreeHGlobal((IntPtr) presentation8);
        }

        unsafe private Result WebCamFrameFunction(WebCamFrameType frameType, CRtpFrame *frame)
        {
            // Frame types other than Video and Audio return UNSPECIFIED_ERROR without reaching any
            // callback.
            switch (frameType) {
                case WebCamFrameType.Video: return videoFrameDelegate(context, new WebCamFrame(frame));
                case WebCamFrameType.Audio: return audioFrameDelegate(context, new WebCamFrame(frame));
            }
            return Result.UNSPECIFIED_ERROR;
        }

        unsafe public static WebCam Create(string host, string presentation, object context)
        {
            WebCam webCam = new WebCam(host, presentation, context);
            if (webCam.webCam != null)
            {
                return webCam;
            }
            return null;
        }

        unsafe public Result Open()
        {
            if (webCam == null)
            {
                return Result.UNSPECIFIED_ERROR;
            }
            return (Result) WebCamModuleLibrary.WebCamOpen(webCam);
        }

        unsafe public Result Close()
        {
            if (webCam == null)
            {
                return Result.UNSPECIFIED_ERROR;
            }
            return (Result) WebCamModuleLibrary.WebCamClose(webCam);
        }

        unsafe public void Destroy()
        {
            // A second call finds webCam null and skips WebCamDestroy.
            if (webCam != null) {
                WebCamModuleLibrary.WebCamDestroy(webCam);
            }
            webCam = null;
        }
    }
}
