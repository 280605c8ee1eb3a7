/*
 * Wraps a native presentation, letting callers name its resource host and read or change its time
 * base. It also defines the vertical and horizontal frame-size enums that other pipeline code
 * passes to native calls as raw uint values. The enum members carry attributes for display and XML
 * names. Their numeric values cross into native code unchanged, so they must stay as they are.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Obratia.Dib;
using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    public class PipelinePresentation : PresentationWrapper
    {
        #region Constructors

        public unsafe PipelinePresentation(CPipelinePresentation* pointer)
            : base(pointer)
        {
        }

        /// <summary>
        /// Creates a presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelinePresentation()
            : this(Module1.PresentationCreate())
        {
            // Drops the reference returned by PresentationCreate. This runs after the base
            // constructor has wrapped the pointer, so the object stays alive for as long as the
            // wrapper keeps its reference.
            Module1.ObjectDestroy((CObject*)Object);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the DIB resource host for this presentation.
        /// </summary>
        public unsafe string Host
        {
            set
            {
                // The ANSI copy is freed right after the call, so the native side must copy the
                // name; a null value becomes a null pointer.
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                Module1.PresentationSetName(Object, (sbyte*)ptr);
                Marshal.FreeHGlobal(ptr);
            }
        }

        public unsafe PipelineClient.TimeBase TimeBase
        {
            get
            {
                // The cast between the managed and native TimeBase enums relies on both using the
                // same numeric values.
                return (PipelineClient.TimeBase)Module1.PresentationGetTimeBase(Object);
            }

            set
            {
                Module1.PresentationSetTimeBase(Object, (CPipelineClient.TimeBase)value);
            }
        }

        #endregion

        #region Inner types

        /// <summary>
        /// Name supplies the text shown through the type converter, XmlEnum the text written by
        /// XmlSerializer; the numbers are what native code sees.
        /// </summary>
        [TypeConverter(typeof(DibEnumConverter<Vertical>))]
        public enum Vertical
        {
            Unknown = 0,

            [Name("1080p")]
            [XmlEnum("p135")]
            p1080 = 0x70313335,

            [XmlEnum("i135")]
            [Name("1080i")]
            i1080 = 0x69313335,

            [XmlEnum("p90")]
            [Name("720p")]
            p720 = 0x70393020,

            [XmlEnum("i72")]
            [Name("576i")]
            i576 = 0x69373220,

            [XmlEnum("i61")]
            [Name("486i")]
            i486 = 0x69363120,

            [XmlEnum("i60")]
            [Name("480i")]
            i480 = 0x69363020,

            [XmlEnum("p36")]
            [Name("288p")]
            p288 = 0x70333620,

            [XmlEnum("p30")]
            [Name("240p")]
            p240 = 0x70333020,
        }

        /// <summary>
        /// Unlike Vertical, this enum has no type converter and no Name attributes, only XML names.
        /// </summary>
        public enum Horizontal
        {
            Unknown = 0,

            [XmlEnum("s240")]
            S1920 = 0x73323430,

            [XmlEnum("a180")]
            A1440 = 0x61313830,

            [XmlEnum("a160")]
            A1280 = 0x61313630,

            [XmlEnum("s160")]
            S1280 = 0x73313630,

            [XmlEnum("a120")]
            A960 = 0x61313230,

            [XmlEnum("s96")]
            S768 = 0x73393620,

            [XmlEnum("a90")]
            A720 = 0x61393020,

            [XmlEnum("c90")]
            C720 = 0x63393020,

            [XmlEnum("s80")]
            S640 = 0x73383020,

            [XmlEnum("s48")]
            S384 = 0x73343820,

            [XmlEnum("a53")]
            A427 = 0x61353320,

            [XmlEnum("c45")]
            C360 = 0x63343520,

            [XmlEnum("s40")]
            S320 = 0x73343020,
        }

        public struct FrameFormat
        {
            private Vertical vertical;
            private Horizontal horizontal;
            private Encoded encoded;
            private Pixel pixel;
            private Display display;
            private bool interlaced;

            struct Encoded
            {
                public int width;
                public int height;
            }

            struct Pixel
            {
                public int width;
                public int height;
            }

            struct Display
            {
                public int width;
                public int height;
            }
        }

        #endregion
    }
}
