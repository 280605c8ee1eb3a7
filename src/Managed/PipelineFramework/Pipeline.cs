/*
 * Drives a native pipeline from managed code and routes the frames it produces to caller
 * callbacks. The constructor registers a managed dispatcher with the native side as a function
 * pointer. Each frame comes back through PipelineFrameFunction, which picks the video or audio
 * callback by frame type and wraps the raw frame in a PipelineFrame. Callers use Create,
 * SetCallbacks, Open and Close, and finish with Destroy, which is the only place the native
 * pipeline is freed.
 */
using System;
using System.Runtime.InteropServices;

using Obratia;
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed.PipelineFramework
{
    public class Pipeline
    {
        public delegate Result PipelineCallback( Object context, PipelineFrame frame );
        
        /// <summary>
        /// The constructor casts these values straight to the native time-base type, so their
        /// numbers must match that type's values.
        /// </summary>
        public enum PipelineTimeBase
        {
	        Auto = 0,
	        DeviceTimeCode = 1,
	        ReferenceTimeCode = 2,
	        InputTimeCode = 3,
	        InternalClock = 4,
	        ComputerClock = 5,
	        ChannelOne = 6,
        }
        
        public enum PipelineAudioFormat
        {
        	Int24Little = 875720297,
        	Int24Big = 1768829492,
        	Int16Little = 1936684916,
        	Int16Big = 1953984371,
        }

        public enum PipelineHorizontalResolution
        {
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
	        S320 = 1932800032,
        }
        
        public enum PipelineVerticalResolution
        {
	        p1080 = 1882272565,
	        i1080 = 1764832053,
	        p720 = 1882796064,
	        i576 = 1765224992,
	        i486 = 1765159200,
	        i480 = 1765158944,
	        p288 = 1882404384,
	        p240 = 1882402848,
        }
        
        public enum PipelineVideoFormat
        {
            MPEG2IFrame = 1836069494,
	        XDCAM4221080i50 = 2019833187,
	        XDCAM4221080i60 = 2019833186,
            Raw422YpCrCb10 = 1983000880,
            Raw422YpCrCb8 = 846624121,
            DNxHD10HQ = 1684943152,
            DNxHD8HQ = 1684945000,
            DNxHD8SQ = 1684945011,
            DNxHD8LQ = 1684945004,
            ProResHQ = 1634755432,
            ProResSQ = 1634755438,
            IMX50PAL = 1836594544,
            IMX40PAL = 1836594288,
            IMX30PAL = 1836594032,
            IMX50NTSC = 1836594542,
            IMX40NTSC = 1836594286,
            IMX30NTSC = 1836594030,
	        DVCProHD1080p25	= 1685481522,
	        DVCProHD1080p30 = 1685481523,
	        DVCProHD1080i50 = 1685481525,
	        DVCProHD1080i60 = 1685481526,
	        DVCProHD720p60 = 1685481584,
	        DVCProHD720p50 = 1685481585,
            DVCPro25PAL = 1685483632,
            DVCPro25NTSC = 1685483630,
            DVC25PAL = 1685480304,
            DVC25NTSC = 1685480224,
            MJPEGA = 1835692129,
            NethraTestData = 1853121585,
        }

        /// <summary>
        /// The pointer is null after a failed create or after Destroy, and every public method
        /// checks it.
        /// </summary>
        unsafe private _Pipeline* pipeline;
        private Object context;

        /// <summary>
        /// Kept in a field so the delegate lives as long as this object. A function pointer
        /// obtained from a delegate does not by itself keep the delegate from being collected.
        /// </summary>
        unsafe private PipelineFrameDelegate frameDelegate;

        private PipelineCallback videoFrameDelegate;
        private PipelineCallback audioFrameDelegate;

        unsafe private Pipeline (string host, PipelineTimeBase timeBase, Object context)
        {
            // The host string is copied into unmanaged ANSI memory and freed right after
            // PipelineCreate returns, so native code can use the pointer only during that call.
            sbyte* pHost = (sbyte*) Marshal.StringToHGlobalAnsi( host );
            frameDelegate = new PipelineFrameDelegate( PipelineFrameFunction );
            IntPtr pfDel = Marshal.GetFunctionPointerForDelegate( frameDelegate );
            pipeline = Module1.PipelineCreate( pHost, (_PipelineTimeBase) timeBase, (void*) pfDel);
            // The context is handed back unchanged as the first argument of every callback.
            this.context = context;
            Marshal.FreeHGlobal( (IntPtr) pHost );
        }

        // Our base C++ class must have the function address
        unsafe private Result PipelineFrameFunction ( PipelineFrameType frameType, CRtpFrame* frame )
        {
            // PipelineFrameType.Data and EndOfFile share the values 0 and 1, so frames of those
            // types also reach the video and audio callbacks. Both callback fields are null until
            // SetCallbacks runs, and a frame arriving before then throws NullReferenceException
            // here.
            switch (frameType)
            {
                case PipelineFrameType.PipelineFrameVideo:
                    // A new wrapper is made for each frame, and the wrapper does not release the
                    // native frame; only PipelineFrame.Release does that.
                    return videoFrameDelegate( context, new PipelineFrame(frame) );
                case PipelineFrameType.PipelineFrameAudio:
                    return audioFrameDelegate( context, new PipelineFrame(frame) );
            }
            
            // Any other frame type is refused with UNSPECIFIED_ERROR.
            return Result.UNSPECIFIED_ERROR; 
        }

        /// <summary>
        /// Sets the callbacks that receive the video and the audio frames.
        /// </summary>
        public void SetCallbacks (PipelineCallback video, PipelineCallback audio)
        {
            videoFrameDelegate = video;
            audioFrameDelegate = audio;
        }

        unsafe static public Pipeline Create (string host, PipelineTimeBase timeBase, Object context)
        {
            Pipeline p = new Pipeline (host, timeBase, context);
            // A null native pipeline means creation failed, and the caller gets null rather than
            // an unusable object.
            if (p.pipeline == null)
                return null;
            else
                return p;
        }

        unsafe public Result Open ()
        {
            // Open and Close report UNSPECIFIED_ERROR without calling native code when the pointer
            // is null.
            if (pipeline == null)
				 return Result.UNSPECIFIED_ERROR;

            return ((Result) Module1.PipelineOpen (pipeline));
        }

        unsafe public Result Close ()
        {
			if (pipeline == null)
				 return Result.UNSPECIFIED_ERROR;

            return ((Result) Module1.PipelineClose (pipeline));
        }

        unsafe public void Destroy ()
        {
            if (pipeline != null)
                Module1.PipelineDestroy (pipeline);
            // Nulling the pointer turns a second Destroy into a no-op and makes later Open and
            // Close calls fail.
            pipeline = null;
        }
    }
}
