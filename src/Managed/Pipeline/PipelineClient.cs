using SysXml = System.Xml;
using Serialization = System.Xml.Serialization;
using ComponentModel = System.ComponentModel;

using Obratia.Managed.Media;
using Obratia.Managed.Net;
using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This is the abstract <c>PipelineClient</c> class which is actually
    /// a <c>CPipelineClient</c> in rp188dib.
    /// </summary>
    public abstract class PipelineClient : ClientWrapper
    {
        /// <summary>
        /// Time Base setting
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Obratia.Managed.ComponentModel.DibEnumConverter<PipelineClient.TimeBase>))]
        public enum TimeBase
        {
            /// <summary>
            /// The XmlEnum names are the serialized form. Renaming one breaks stored settings,
            /// while Name only changes the displayed text.
            /// </summary>
            [Serialization.XmlEnum("Auto")]
            [Obratia.Managed.ComponentModel.Name("Auto")]
            Auto = 0,

            [Serialization.XmlEnum("Device")]
            [Obratia.Managed.ComponentModel.Name("RS-422 Device")]
            DeviceTimeCode = 1,

            [Serialization.XmlEnum("Reference")]
            [Obratia.Managed.ComponentModel.Name("Sync Input")]
            ReferenceTimeCode = 2,

            [Serialization.XmlEnum("Input")]
            [Obratia.Managed.ComponentModel.Name("Video Input")]
            InputTimeCode = 3,

            [Serialization.XmlEnum("Clock")]
            [Obratia.Managed.ComponentModel.Name("Internal Clock")]
            InternalClock = 4,

            [Serialization.XmlEnum("Computer")]
            [Obratia.Managed.ComponentModel.Name("Computer Clock")]
            ComputerClock = 5,

            /// <summary>
            /// The serialized name "Frame" differs from both the member name and the display name,
            /// so keep it unchanged when renaming either.
            /// </summary>
            [Serialization.XmlEnum("Frame")]
            [Obratia.Managed.ComponentModel.Name("Pipeline Channel 1")]
            ChannelOne = 6,
        }

        /// <summary>
        /// Internal use constructor
        /// </summary>
        /// <param name="internal">the internal pipeline representation</param>
        public unsafe PipelineClient(Obratia.Dib.CPipelineClient* @internal)
            : base(@internal) { }

        /// <summary>
        /// This function prototype is used for receiving notifications when
        /// a device returns a message.
        /// </summary>
        public delegate Result ReceiveSonyDeviceReply(PipelineDeviceMessage reply);
    }
}
