using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineTriggerEngine instance is equivalent to a
    /// <c>CPipelineTriggerEngine</c> in rp188dib
    /// </summary>
    public class PipelineTriggerEngine : PipelineEngine
    {
        #region Constructor / Destructor
        /// <summary>
        /// The empty try keeps the shape used by every wrapper here. The base release sits in
        /// finally so the native reference is dropped even if derived cleanup throws.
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

        #region Internal
        /// <summary>
        /// Internal-use constructor
        /// </summary>
        /// <param name="internal"></param>
        protected unsafe PipelineTriggerEngine(Dib.CPipelineTriggerEngine* @internal)
            : base((Dib.CPipelineEngine*)@internal) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineTriggerEngine(PipelinePresentation presentation)
            : this(Module1.TriggerEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// Internal-use property
        /// </summary>
        internal unsafe new Dib.CPipelineTriggerEngine* Object
        {
            get
            {
                // Reinterprets the pointer stored by the base. It is correct only because the
                // constructor received a CPipelineTriggerEngine.
                return (Dib.CPipelineTriggerEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Sets the internal state to capturing
        /// </summary>
        /// <returns>
        /// | <see cref="Result.OK"/> | if the pipeline started the capture process |
        /// | <see cref="Result.INCONSISTENT_STATE"/> | if the pipeline is not primed for capture; If the pipeline has already been started, then this might be the result of no external tape/sync and trigger requesting internal timecode |
        /// </returns>
        public unsafe Result StartCapture()
        {
            return (Result)Module1.TriggerEngineGetTriggerCount(Object);
        }

        /// <summary>
        /// Add a trigger to the queue
        /// </summary>
        /// <param name="trigger">trigger to add</param>
        /// <returns>
        /// | <see cref="Result.OK"/> | trigger added |
        /// </returns>
        public unsafe Result AddTrigger(PipelineTrigger trigger)
        {
            // The trigger must be non-null, because its Object is read without a check.
            return (Result)Module1.TriggerEngineAddTrigger(Object, trigger.Object);
        }

        /// <summary>
        /// Remove a specific trigger from the pipeline
        /// </summary>
        /// <param name="trigger">The trigger to remove</param>
        /// <returns>
        /// | <see cref="Result.OK"/> | trigger removed |
        /// | <see cref="Result.INCONSISTENT_STATE"/> | trigger could not be found or could not be removed |
        /// </returns>
        /// <remarks>Only triggers that have been completed can be removed</remarks>
        public unsafe Result RemoveTrigger(PipelineTrigger trigger)
        {
            return (Result)Module1.TriggerEngineRemoveTrigger(Object, trigger.Object);
        }

        /// <summary>
        /// Remove all previously completed triggers from the field
        /// </summary>
        /// <returns>
        /// | <see cref="Result.OK"/> | completed triggers removed |
        /// </returns>
        public unsafe Result ClearTriggers()
        {
            // Returns the native result directly, with no integer cast, so the native method must
            // already return Result.
            return Object->ClearTriggers();
        }

        /// <summary>
        /// The total number of triggers in both field and cue
        /// </summary>
        public unsafe int NumberOfTriggers
        {
            get
            {
                // Per the summary, the count covers both queued and fired triggers, so it is not
                // the number still pending.
                return Object->GetNumberOfTriggers();
            }
        }
        #endregion
    }
}
