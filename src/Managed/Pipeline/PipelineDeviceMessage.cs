using System;
using System.Xml.Serialization;

using Obratia.Managed.Media;
using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This class is equivalent to <c>CPipelineDeviceMessage</c>
    /// </summary>
    public class PipelineDeviceMessage : DeviceMessageWrapper
    {
        #region Public Bit Flags
        /// <summary>
        /// This is used in a <see cref="PipelinePrintEngine"/> to specify which DAE mode
        /// the device message will execute. @see http://www.idea.org/infores_bvw75_port.htm
        /// </summary>
        public enum EditMode
        {
            /// <summary>
            /// (Insert) Video 1-2  
            /// </summary>
            InsertV12       = (byte) 'S',
            
            /// <summary>
            /// (Insert) Video 1
            /// </summary>
            InsertV1        = (byte) 'P',
            
            /// <summary>
            /// (Insert) Audio 1-2
            /// </summary>
            InsertA12       = (byte) 'C',
            
            /// <summary>
            /// (Insert) Audio 2
            /// </summary>
            InsertA2        = (byte) 'B',
            
            /// <summary>
            /// (Insert) Audio 1
            /// </summary>
            InsertA1        = (byte) 'A',
            
            /// <summary>
            /// Video 
            /// </summary>
            Video           = 0x10,
            
            /// <summary>
            /// Timecode
            /// </summary>
            TimeCode        = 0x04,
            
            /// <summary>
            /// Audio 2
            /// </summary>
            Audio2          = 0x02,
            
            /// <summary>
            /// Audio 1
            /// </summary>
            Audio1          = 0x01,
            
            /// <summary>
            /// No tracks specified
            /// </summary>
            Crash           = 0x00,
            
            /// <summary>
            /// Insert
            /// </summary>
            Insert          = 0x40,
            
            /// <summary>
            /// Assemble
            /// </summary>
            Assemble        = 0x20
        }
        
        /// <summary>
        /// This is used in a <see cref="PipelinePrintEngine"/> to specify which flags
        /// for DAE the device message will execute. @see http://www.idea.org/infores_bvw75_port.htm
        /// </summary>
        public enum EditFlags
        {
            /// <summary>
            /// Flags are single bits and may be combined. For example, DigitalAudio1 |
            /// DigitalAudio2 is 0x03.
            /// </summary>
            None            = 0x00,

            /// <summary>
            /// Digital Audio 4
            /// </summary>
            DigitalAudio4   = 0x08,

            /// <summary>
            /// Digital Audio 3
            /// </summary>
            DigitalAudio3   = 0x04,

            /// <summary>
            /// Digital Audio 2
            /// </summary>
            DigitalAudio2   = 0x02,

            /// <summary>
            /// Digital Audio 1
            /// </summary>
            DigitalAudio1   = 0x01
        }
        #endregion
        #region Constructor / Destructor
        /// <summary>
        /// The base release sits in finally, so the wrapper's reference is dropped on every
        /// disposal path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {                    
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
        #endregion
        #region Internal Constructor
        /// <summary>
        /// Internal-use constructor
        /// </summary>
        /// <param name="internal">The internal object</param>
        internal unsafe PipelineDeviceMessage(Dib.CPipelineDeviceMessage* @internal)
            : base(@internal) { }
        #endregion
        #region Internal Helper Function
        /// <summary>
        /// The wrapper constructor takes its own reference, then the creation reference is
        /// released, so the returned wrapper ends up the sole owner. A null pointer still produces
        /// a wrapper, whose Object is null.
        /// </summary>
        private static unsafe PipelineDeviceMessage CreateAndRelease(Dib.CPipelineDeviceMessage* internalMessage)
        {
            // The wrapper must be constructed before the release below. The other order would
            // leave it holding a released object.
            PipelineDeviceMessage retVal = new PipelineDeviceMessage(internalMessage);
            if (internalMessage != null)
                Module1.ObjectDestroy((Dib.CObject*)internalMessage);
            return retVal;
        }
        #endregion
        #region Public Convenience Functions
        /// <summary>
        /// Create a Sony stop device message
        /// </summary>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Stop()
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateEmpty());
        }
        
        /// <summary>
        /// Create a Sony play device message
        /// </summary>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Play()
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateDefault());
        }
        
        /// <summary>
        /// Create a Sony rewind device message
        /// </summary>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Rewind()
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateNull());
        }

        /// <summary>
        /// Create a Sony fastforward device message
        /// </summary>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage FastForward()
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateAlt());
        }
        
        /// <summary>
        /// Create a Sony cueup with data device message
        /// </summary>
        /// <param name="position">the timecode to cue to</param>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage CueUpWithData(TimeCode position)
        {
            // Only the first element of the timecode value is passed to the message.
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateFromTime(position.Value[0]));
        }

        /// <summary>
        /// Create a Sony shuttle device message
        /// </summary>
        /// <param name="speed">the shuttle speed</param>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Shuttle(Int16 speed)
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateFromError(speed));
        }

        /// <summary>
        /// Create a Sony variable device message
        /// </summary>
        /// <param name="speed">the variable speed</param>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Variable(Int16 speed)
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateFromStatus(speed));
        }
        
        /// <summary>
        /// Create a Sony jog device message
        /// </summary>
        /// <param name="speed">the jog speed</param>
        /// <returns>the message object</returns>
        public static unsafe PipelineDeviceMessage Jog(Int16 speed)
        {
            return CreateAndRelease(Module1.PipelineDeviceMessageCreateFromCode(speed));
        }
        #endregion
    }
}
