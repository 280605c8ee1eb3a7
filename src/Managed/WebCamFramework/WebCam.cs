/*
 * Connects to a native webcam client and passes the frames it produces to managed callbacks.
 * WebCam registers a dispatcher with the native side as a function pointer. Each incoming frame is
 * wrapped in a WebCamFrame and handed to the video or audio callback according to its frame type.
 * Callers use Create, SetCallbacks, Open and Close, and end with Destroy, the only call that frees
 * the native client.
 */
using System;
using System.Runtime.InteropServices;

using Obratia;
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed.WebCamFramework
{
    public class WebCamFrame
    {
        /// <summary>
        /// MPEG4 has the same value as Media.VideoFormat.MPEG4, but H264 does not match
        /// Media.VideoFormat.H264. Convert between the two enums by name, not by cast.
        /// </summary>
        public enum WebCamVideoFormat
        {
            MPEG4 = 1836070006,//MPEG4
            H264 = 1748121140,//H264
        }

        unsafe private CRtpFrame* webCamFrame;

        unsafe internal WebCamFrame(CRtpFrame* webCamFrame)
		{
			this.webCamFrame = webCamFrame;
		}

        unsafe public IntPtr Buffer
        {
			get { if( webCamFrame == null ) return IntPtr.Zero; else return (IntPtr) Module1.WebCamFrameGetBuffer(webCamFrame); }
        }
        
        unsafe public Int32 Length
        {
            get { if( webCamFrame == null ) return 0; else return Module1.WebCamFrameGetLength(webCamFrame); }
        }

        unsafe public WebCamVideoFormat VideoFormat
        {
            // A released or null frame reports (WebCamVideoFormat)0, which is not a named member.
            get { if (webCamFrame == null) return ((WebCamVideoFormat)0); else return (WebCamVideoFormat) Module1.WebCamFrameGetVideoFormat(webCamFrame); }
        }

        unsafe public void Release ()
        {
			if( webCamFrame != null )
				Module1.WebCamFrameRelease (webCamFrame);
            // Release nulls the pointer, so Buffer, Length and VideoFormat then return their empty
            // values and a second Release is skipped.
            webCamFrame = null;
        }
    }

    public class WebCam
    {
        public delegate Result WebCamCallback(Object context, WebCamFrame frame);

        unsafe private _WebCam* webCam;
        private Object context;

        /// <summary>
        /// Kept in a field so the delegate stays alive while native code holds its function
        /// pointer.
        /// </summary>
        unsafe private WebCamFrameDelegate frameDelegate;

        private WebCamCallback videoFrameDelegate;
        private WebCamCallback audioFrameDelegate;

        unsafe private WebCam (string host, string presentation, Object context)
        {
            // Both strings are copied into unmanaged ANSI memory and freed once WebCamCreate
            // returns, so native code can use them only during that call.
            sbyte* pHost = (sbyte*)Marshal.StringToHGlobalAnsi( host );
            sbyte* pPres = (sbyte*)Marshal.StringToHGlobalAnsi( presentation );
            frameDelegate = new WebCamFrameDelegate( WebCamFrameFunction );
            IntPtr pfDel = Marshal.GetFunctionPointerForDelegate(frameDelegate);
            webCam = Module1.WebCamCreate (pHost, pPres, (void*) pfDel);
            this.context = context;
            Marshal.FreeHGlobal((IntPtr)pHost);
            Marshal.FreeHGlobal((IntPtr)pPres);
        }

        // Our base (well, really the) C++ class must have the function address
        unsafe private Result WebCamFrameFunction (WebCamFrameType frameType, CRtpFrame* frame)
        {
            // WebCamFrameType.Data and EndOfFile share 0 and 1 with video and audio, so frames of
            // those types reach the same callbacks. Both callbacks must be set before the first
            // frame arrives, or the call throws NullReferenceException.
            switch (frameType )
            {
                case WebCamFrameType.WebCamFrameVideo:
                    return  videoFrameDelegate(context, new WebCamFrame(frame));
                case WebCamFrameType.WebCamFrameAudio:
                    return audioFrameDelegate(context, new WebCamFrame(frame));
            }

            // Any other frame type gets UNSPECIFIED_ERROR.
            return Result.UNSPECIFIED_ERROR; 
        }

        /// <summary>
        /// Sets the callbacks that receive the video and the audio frames.
        /// </summary>
        public void SetCallbacks (WebCamCallback video, WebCamCallback audio)
        {
            videoFrameDelegate = video;
            audioFrameDelegate = audio;
        }

        unsafe static public WebCam Create (string host, string presentation, Object context)
        {
            WebCam webCam = new WebCam (host, presentation, context);
            // A failed creation shows up as a null native pointer, and the caller gets null
            // instead of a WebCam.
            if (webCam.webCam == null)
                return null;
            else
                return webCam;
        }

        unsafe public Result Open()
        {
            // After Destroy or a failed creation the pointer is null, and Open and Close return
            // UNSPECIFIED_ERROR without a native call.
            if (webCam == null)
                return Result.UNSPECIFIED_ERROR;

            return ((Result)Module1.WebCamOpen(webCam));
        }

        unsafe public Result Close ()
        {
			if (webCam == null)
				return Result.UNSPECIFIED_ERROR;

            return ((Result)Module1.WebCamClose(webCam));
        }

        unsafe public void Destroy ()
        {
            if (webCam != null)
                Module1.WebCamDestroy (webCam);
            // Nulling the pointer makes a repeated Destroy do nothing.
            webCam = null;
        }
    }
}
