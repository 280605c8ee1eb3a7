using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This manual trigger is equivalent to a <c>CPipelineManualTrigger</c>.
    /// </summary>
    public class PipelineManualTrigger : PipelineTrigger
    {
        #region Internal
        /// <summary>
        /// Internal use-only constructor
        /// </summary>
        /// <param name="internal">the pointer to the unmanaged pipeline trigger instance</param>
        internal unsafe PipelineManualTrigger(Dib.CPipelineManualTrigger* @internal)
            : base((Dib.CPipelineTrigger*)@internal) { }

        /// <summary>
        /// Creates a trigger; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineManualTrigger()
            : this(Module1.ManualTriggerCreate())
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        internal unsafe new Dib.CPipelineManualTrigger* Object
        {
            get
            {
                // The cast is sound only because this object was constructed from a
                // CPipelineManualTrigger.
                return (Dib.CPipelineManualTrigger*)((PipelineTrigger)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Request the pipeline starts recording.
        /// </summary>
        /// <param name="convention">The file naming convention to use, or null if you
        /// want the session's convention.</param>
        /// <param name="duration">The duration to record, if you want). Specify 0 for
        /// infinite, or the clip duration in frames, which must be between 2 and File::
        /// kMaximumClipFrames.</param>
        /// <param name="metadata">Metadata to use for this clip.</param>
        /// <returns>
        /// | <see cref="Result.OK"/> | started successfully (or ready to) |
        /// | <see cref="Result.INCONSISTENT_STATE"/> | the start time could not be set based upon the sync source's timecode, for instance  |
        /// | <see cref="Result.UNSUPPORTED"/> | you've specified a duration greater than kMaximumClipFrames |
        /// </returns>
        public unsafe Result Start(PipelineFileNamingConvention convention, int duration, PipelineMetadata metadata)
        {
            // A null convention becomes a null native pointer, which per the parameter docs
            // selects the session's convention. Metadata is dereferenced unconditionally and must
            // be non-null. Duration 0 means unlimited; otherwise it must be at least 2 frames, so
            // 1 is not a valid length.
            return (Result)Module1.ManualTriggerConfigure(Object, convention != null ? convention.Object : null, duration, metadata.Object);
        }
        
        /// <summary>
        /// Request the pipeline stops recording.
        /// </summary>
        /// <returns>
        /// | <see cref="Result.OK"/> | stopped or will stop |
        /// | <see cref="Result.ALREADY_INITIALIZED"/> | not started  |
        /// </returns>
        public unsafe Result Stop()
        {
            return (Result)Module1.ManualTriggerReset(Object);
        }

        /// <summary> 
        /// Clear removes any info about the clip, in case you want to start again. 
        /// </summary>
        public unsafe void Clear()
        {
            Module1.ManualTriggerFire(Object);
        }

        /// <summary>
        /// Does this trigger have a clip (no matter whether it's done capture or not)?
        /// </summary>
        public unsafe bool HasClip
        {
            get
            {
                // The getter hands back a native clip that this code must release, so the pointer
                // is only tested for null and then released at once.
                Dib.CPipelineClip* pClip = Module1.ManualTriggerGetClip(Object);
                bool has = pClip != null;
                if (pClip != null)
                {
                    Module1.ObjectDestroy((Dib.CObject*)pClip);
                    pClip = null;
                }
                return has;
            }
        }

        /// <summary>
        /// Returns the clip for this trigger.
        /// </summary>
        public unsafe PipelineClip Clip
        {
            get
            {
                PipelineClip clip = null;
                // The native clip is released only after the managed wrapper has been built from
                // it. Swapping these steps would leave the wrapper holding a released pointer.
                Dib.CPipelineClip* pClip = Module1.ManualTriggerGetClip(Object);
                if (pClip != null)
                    clip = new PipelineClip(pClip);
                if (pClip != null)
                {
                    Module1.ObjectDestroy((Dib.CObject*)pClip);
                    pClip = null;
                }
                // Returns null when the trigger has no clip yet, so callers should check HasClip
                // or test for null.
                return clip;
            }
        }
        #endregion
    }
}
