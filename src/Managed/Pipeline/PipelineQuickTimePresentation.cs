/*
 * Extends the presentation wrapper for QuickTime output. It creates the native QuickTime
 * presentation, sets its video format and frame rate, and returns the current video and audio
 * descriptions as wrappers. Those wrappers read fields straight from native structs at fixed byte
 * offsets. Each Video or Audio read allocates a new wrapper that owns the returned struct and
 * frees it on disposal, so callers should dispose every one. The category enums map native
 * integers onto display names.
 */
using System;
using System.ComponentModel;
using Obratia.Dib;
using Obratia.Managed.ComponentModel;
using Obratia.Managed.Media;

namespace Obratia.Managed.Pipeline
{
    public partial class PipelineQuickTimePresentation : PipelinePresentation
    {
        #region Inner types

        [TypeConverter(typeof(DibEnumConverter<VideoCategory>))]
        public enum VideoCategory
        {
            [Name("Uncompressed")]
            YUV = 0,

            [Name("DV")]
            DV = 1,

            [Name("DVCPro")]
            DVCPro = 2,

            [Name("IMX")]
            IMX = 3,

            [Name("DVCProHD")]
            DVCProHD = 4,

            [Name("Apple ProRes")]
            ProRes = 5,

            [Name("Avid DNxHD")]
            DNxHD = 6,

            [Name("Motion JPEG")]
            MJPEG = 7,

            [Name("MPEG2 I-Frame")]
            IFrameMpeg2 = 8,

            [Name("AVC-Intra")]
            AVCIntra = 9,

            [Name("MPEG2 Long GOP")]
            Mpeg2LongGOP = 10,

            [Name("Data")]
            Data = 11,
        }

        /// <summary>
        /// Getters read the owned struct live on every access. The offsets below must match the
        /// native layout, and no getter may run after disposal, when Value is null.
        /// </summary>
        public class VideoFormat : VideoFormatHandle
        {
            internal unsafe VideoFormat(CPipelineQuickTimePresentation.VideoFormat* value)
            {
                this.value = value;
            }

            public unsafe Media.VideoFormat codec
            {
                get
                {
                    return (Media.VideoFormat)(*(int*)Value);
                }
            }

            public unsafe PipelinePresentation.Horizontal horizontal
            {
                get
                {
                    return (PipelinePresentation.Horizontal)(*(int*)((byte*)Value + 4));
                }
            }

            public unsafe PipelinePresentation.Vertical vertical
            {
                get
                {
                    return (PipelinePresentation.Vertical)(*(int*)((byte*)Value + 8));
                }
            }

            public unsafe double rate
            {
                get
                {
                    // Read at offset 16 rather than 12; the bytes from 12 to 15 are skipped.
                    return *(double*)((byte*)Value + 16);
                }
            }

            public unsafe int size
            {
                get
                {
                    return *(int*)((byte*)Value + 24);
                }
            }

            public unsafe VideoCategory category
            {
                get
                {
                    return (VideoCategory)(*(int*)((byte*)Value + 28));
                }
            }

            public unsafe string quality
            {
                get
                {
                    // The text sits inline in the struct at offset 32 and is read up to its
                    // terminating zero byte.
                    return new string((sbyte*)((byte*)Value + 32));
                }
            }
        }

        public enum AudioCategory
        {
            PCM = 0,

            MPEGLayer2 = 1,
        }

        public class AudioFormat : AudioFormatHandle
        {
            internal unsafe AudioFormat(CPipelineQuickTimePresentation.AudioFormat* value)
            {
                this.value = value;
            }

            public unsafe Media.AudioFormat codec
            {
                get
                {
                    return (Media.AudioFormat)(*(int*)Value);
                }
            }

            public unsafe int channels
            {
                get
                {
                    return *(int*)((byte*)Value + 4);
                }
            }

            public unsafe int rate
            {
                get
                {
                    return *(int*)((byte*)Value + 8);
                }
            }

            public unsafe AudioCategory category
            {
                get
                {
                    return (AudioCategory)(*(int*)((byte*)Value + 12));
                }
            }

            public unsafe string quality
            {
                get
                {
                    // Unlike the video quality field, offset 16 here holds a pointer to the text,
                    // which is dereferenced and then read up to its zero byte.
                    return new string(*(sbyte**)((byte*)Value + 16));
                }
            }
        }

        #endregion

        #region Presentation

        /// <summary>
        /// Creates a QuickTime presentation (8-bit 4:2:2 at 29.97); the wrapper holds the only
        /// reference.
        /// </summary>
        public unsafe PipelineQuickTimePresentation()
            : base((CPipelinePresentation*)Module1.QuickTimePresentationCreate())
        {
            // Releases the creation reference once the base wrapper holds the pointer, as the
            // plain presentation constructor does.
            Module1.ObjectDestroy((CObject*)Object);
        }

        /// <summary>
        /// Sets the video format; one QuickTime does not take leaves the old one.
        /// </summary>
        public unsafe Result SetFormat(Media.VideoFormat format)
        {
            // Passes the format enum as its raw value and casts the native status to Result.
            return (Result)Module1.SetQuickTimeFormat(Object, (uint)format);
        }

        /// <summary>
        /// Sets the frame rate; one QuickTime does not take leaves the old one.
        /// </summary>
        public unsafe Result SetFrameRate(double rate)
        {
            return (Result)Module1.SetQuickTimeFrameRate(Object, rate);
        }

        /// <summary>
        /// The description of the presentation's video.
        /// </summary>
        public unsafe VideoFormat Video
        {
            // Each get allocates a new wrapper that owns the struct returned by the native call;
            // that struct is freed with delete when the wrapper is disposed or finalized.
            get { return new VideoFormat(Module1.QuickTimeGetVideoFormat(Object)); }
        }

        /// <summary>
        /// The description of the presentation's audio.
        /// </summary>
        public unsafe AudioFormat Audio
        {
            get { return new AudioFormat(Module1.QuickTimeGetAudioFormat(Object)); }
        }

        #endregion

        #region Abstracts

        /// <summary>
        /// Private, so the narrowed pointer is used only by the QuickTime calls in this class.
        /// </summary>
        private new unsafe CPipelineQuickTimePresentation* Object
        {
            get { return (CPipelineQuickTimePresentation*)base.Object; }
        }

        #endregion
    }
}
