/*
 * A read-only view over a native frame pointer: Buffer, Length and VideoFormat each query the
 * module library, and Release frees the frame once and clears the pointer. After Release, or for a
 * null pointer, the getters return IntPtr.Zero, 0 and format 0 instead of calling native code.
 */
using System;

namespace Obratia.Dib.WebCamFramework
{
    public class WebCamFrame
    {
        unsafe private CRtpFrame *webCamFrame;

        public enum WebCamVideoFormat
        {
            /// <summary>
            /// Format value 0 has no name here, so the VideoFormat getter's fallback reads as an
            /// unnamed member.
            /// </summary>
            MPEG4 = 0x6D703476,
            H264 = 0x68323634
        }

        unsafe internal WebCamFrame(CRtpFrame *webCamFrame)
        {
            this.webCamFrame = webCamFrame;
        }

        unsafe public IntPtr Buffer
        {
            get
            {
                if (webCamFrame == null)
                {
                    return IntPtr.Zero;
                }
                return (IntPtr) WebCamModuleLibrary.WebCamFrameGetBuffer(webCamFrame);
            }
        }

        unsafe public int Length
        {
            get
            {
                if (webCamFrame == null)
                {
                    return 0;
                }
                return WebCamModuleLibrary.WebCamFrameGetLength(webCamFrame);
            }
        }

        unsafe public WebCamFrame.WebCamVideoFormat VideoFormat
        {
            get
            {
                if (webCamFrame == null)
                {
                    return (WebCamFrame.WebCamVideoFormat) 0;
                }
                return (WebCamFrame.WebCamVideoFormat) WebCamModuleLibrary.WebCamFrameGetVideoFormat(webCamFrame);
            }
        }

        unsafe public void Release()
        {
            if (webCamFrame != null)
            {
                WebCamModuleLibrary.WebCamFrameRelease(webCamFrame);
            }
            // Clearing the pointer makes later Release calls skip WebCamFrameRelease.
            webCamFrame = null;
        }
    }
}
