using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This manual trigger is equivalent to a <c>CPipelineBreakTrigger</c>.
    /// </summary>
    public class PipelineBreakTrigger : PipelineTrigger
    {
        #region Internal
        /// <summary>
        /// Internal use-only constructor
        /// </summary>
        /// <param name="internal">the pointer to the unmanaged pipeline trigger instance</param>
        internal unsafe PipelineBreakTrigger(Dib.CPipelineBreakTrigger* @internal)
            : base((Dib.CPipelineTrigger*)@internal) { }

        /// <summary>
        /// Creates a trigger; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineBreakTrigger()
            : this(Module1.BreakTriggerCreate())
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        internal unsafe new Dib.CPipelineBreakTrigger* Object
        {
            get
            {
                // The cast is sound only because this object was constructed from a
                // CPipelineBreakTrigger.
                return (Dib.CPipelineBreakTrigger*)((PipelineTrigger)this).Object;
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
            // Same argument rules as the manual trigger: a null convention means the session's
            // convention, metadata must be non-null, and duration is 0 or at least 2 frames.
            return (Result)Module1.BreakTriggerConfigure(Object, convention != null ? convention.Object : null, duration, metadata.Object);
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
            return (Result)Module1.BreakTriggerGetState(Object);
        }

        /// <summary>
        /// Does this trigger have a clip (no matter whether it's done capture or not)?
        /// </summary>
        public unsafe bool HasClip
        {
            get
            {
                // The returned clip reference is released straight after the null test, so this
                // getter holds no reference once it returns.
                Dib.CPipelineClip* pClip = Module1.BreakTriggerGetClip(Object);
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
                // The wrapper is created before the local reference is released. Releasing first
                // would leave the wrapper holding a released pointer.
                Dib.CPipelineClip* pClip = Module1.BreakTriggerGetClip(Object);
                if (pClip != null)
                    clip = new PipelineClip(pClip);
                if (pClip != null)
                {
                    Module1.ObjectDestroy((Dib.CObject*)pClip);
                    pClip = null;
                }
                // Null means no clip has been associated with this trigger.
                return clip;
            }
        }
        #endregion
    }
}
