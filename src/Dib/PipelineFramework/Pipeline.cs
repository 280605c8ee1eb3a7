/*
 * Wraps a native pipeline. The private constructor registers a managed frame callback with
 * PipelineCreate, and Create returns the wrapper only when a native handle came back. Open, Close
 * and Destroy then forward that handle to the module library. Frames arrive from native code
 * through PipelineFrameFunction, which picks the video or audio callback by frame type.
 */
using System;
using System.Runtime.InteropServices;


namespace Obratia.Dib.PipelineFramework
{
    public class Pipeline
    {
        /// <summary>
        /// Values follow declaration order from 0, and the constructor casts them directly to
        /// _PipelineTimeBase.
        /// </summary>
        public enum PipelineTimeBase
        {
            Auto,
            DeviceTimeCode,
            ReferenceTimeCode,
            InputTimeCode,
            InternalClock,
            ComputerClock,
            ChannelOne
        };

        /// <summary>
        /// DVCPro25PAL, DVCPro25NTSC, DVC25PAL, DVC25NTSC and MJPEGA have the same values as
        /// DVC25ProPAL, DVC25ProNTSC, DVC25PAL, DVS25NTSC and MJPEGA in Media.VideoFormat.
        /// </summary>
        public enum PipelineVideoFormat
        {
            Raw422YpCrCb8   = 0x32767579,
            Raw422YpCrCb10  = 0x76323130,
            ProResHQ        = 0x61706368,
            ProResSQ        = 0x6170636E,
            DNxHD10HQ       = 0x646E3130,
            DNxHD8HQ        = 0x646E3868,
            DNxHD8SQ        = 0x646E3873,
            DNxHD8LQ        = 0x646E386C,
            IMX50PAL        = 0x6D783570,
            IMX40PAL        = 0x6D783470,
            IMX30PAL        = 0x6D783370,
            IMX50NTSC       = 0x6D78356E,
            IMX40NTSC       = 0x6D78346E,
            IMX30NTSC       = 0x6D78336E,
            DVCProHD1080p25 = 0x64766832,
            DVCProHD1080p30 = 0x64766833,
            DVCProHD1080i50 = 0x64766835,
            DVCProHD1080i60 = 0x64766836,
            DVCProHD720p60  = 0x64766870,
            DVCProHD720p50  = 0x64766871,
            DVCPro25PAL     = 0x64767070,
            DVCPro25NTSC    = 0x6476706E,
            DVC25PAL        = 0x64766370,
            DVC25NTSC       = 0x64766320,
            MPEG2IFrame     = 0x6D703276,
            MJPEGA          = 0x6D6A7061
        };

        /// <summary>
        /// These have the same integer values as the Int24 and Int16 members of Media.AudioFormat.
        /// </summary>
        public enum PipelineAudioFormat
        {
            Int24Big    = 0x696E3234,
            Int24Little = 0x34326E69,
            Int16Big    = 0x74776F73,
            Int16Little = 0x736F7774
        };

        public enum PipelineVerticalResolution
        {
            i486  = 0x69363120,
            i480  = 0x69363020,
            p720  = 0x70393020,
            p1080 = 0x70313335,
            i1080 = 0x69313335,
            i576  = 0x69373220,
            p288  = 0x70333620,
            p240  = 0x70333020
        };

        public enum PipelineHorizontalResolution
        {
            A427  = 0x61353320,
            C360  = 0x63343520,
            S768  = 0x73393620,
            S640  = 0x73383020,
            A720  = 0x61393020,
            C720  = 0x63393020,
            S1280 = 0x73313630,
            A1280 = 0x61313630,
            S1920 = 0x73323430,
            A960  = 0x61313230,
            A1440 = 0x61313830,
            S384  = 0x73343820,
            S320  = 0x73343020
        };

        /// <summary>
        /// The native handle is null when creation failed or after Destroy.
        /// </summary>
        unsafe private _Pipeline *pipeline;

        private object context;
        /// <summary>
        /// Kept in a field so the delegate stays reachable for the garbage collector while native
        /// code holds the function pointer made from it.
        /// </summary>
        private PipelineFrameDelegate frameDelegate;
        private PipelineCallback videoFrameDelegate;
        private PipelineCallback audioFrameDelegate;

        unsafe public delegate Result PipelineCallback(object context, PipelineFrame frame);

        unsafe private Pipeline(string host, PipelineTimeBase timeBase, object context)
        {
            // This ANSI copy of host lives on the unmanaged heap and is freed right after
            // PipelineCreate returns, so it is valid only during that call.
            sbyte *host8 = (sbyte *) Marshal.StringToHGlobalAnsi(host);
            frameDelegate = new PipelineFrameDelegate(PipelineFrameFunction);
            IntPtr frameProc = Marshal.GetFunctionPointerForDelegate(frameDelegate);
            this.pipeline = (_Pipeline *) PipelineModuleLibrary.PipelineCreate(host8, (_PipelineTimeBase) timeBase, (void *) frameProc);
            this.context = context;
            Marshal.FreeHGlobal((IntPtr) host8);
        }

        unsafe private Result PipelineFrameFunction(PipelineFrameType frameType, CRtpFrame *frame)
        {
            // Only Video and Audio frames are dispatched, each inside a new PipelineFrame wrapper;
            // every other frame type gets UNSPECIFIED_ERROR.
            switch (frameType) {
                case PipelineFrameType.Video: return videoFrameDelegate(context, new PipelineFrame(frame));
                case PipelineFrameType.Audio: return audioFrameDelegate(context, new PipelineFrame(frame));
            }
            return Result.UNSPECIFIED_ERROR;
        }

        unsafe public static Pipeline Create(string host, PipelineTimeBase timeBase, object context)
        {
            Pipeline pipeline = new Pipeline(host, timeBase, context);
            // A null native handle means PipelineCreate failed, so the half-built wrapper is
            // dropped and the caller receives null.
            if (pipeline.pipeline != null)
            {
                return pipeline;
            }
            return null;
        }

        unsafe public Result Open()
        {
            if (pipeline == null)
            {
                return Result.UNSPECIFIED_ERROR;
            }
            // The native integer status is cast straight to Result, so codes outside the enum come
            // back as unnamed values.
            return (Result) PipelineModuleLibrary.PipelineOpen(pipeline);
        }

        unsafe public Result Close()
        {
            if (pipeline == null)
            {
                return Result.UNSPECIFIED_ERROR;
            }
            return (Result) PipelineModuleLibrary.PipelineClose(pipeline);
        }

        unsafe public void Destroy()
        {
            if (pipeline != null)
            {
                PipelineModuleLibrary.PipelineDestroy(pipeline);
            }
            // Clearing the handle makes a second Destroy skip PipelineDestroy and turns later Open
            // or Close calls into UNSPECIFIED_ERROR.
            pipeline = null;
        }
    }
}
