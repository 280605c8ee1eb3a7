using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineControlledPlayoutEngine instance is equivalent to a
    /// <c>CPipelineControlledPlayoutEngine</c> in rp188dib
    /// </summary>
    public class PipelineControlledPlayoutEngine : PipelineEngine
    {
        #region Constructor / Destructor
        /// <summary>
        /// The base release runs in finally, so the engine reference is always dropped.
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
        /// Internal use constructor
        /// </summary>
        /// <param name="pEngine">pointer to the internal engine</param>
        protected unsafe PipelineControlledPlayoutEngine(Obratia.Dib.CPipelineControlledPlayoutEngine* pEngine)
            : base((Dib.CPipelineEngine*)pEngine) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineControlledPlayoutEngine(PipelinePresentation presentation)
            : this(Module1.ControlledPlayoutEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// The base pointer is reinterpreted as a controlled playout engine, which holds only
        /// because the constructor received one.
        /// </summary>
        internal unsafe new Dib.CPipelineControlledPlayoutEngine* Object
        {
            get
            {
                return (Dib.CPipelineControlledPlayoutEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Add a station to the controlled playout engine
        /// </summary>
        /// <param name="station">player for this station</param>
        public Result AddStation(PipelineControlStation station)
        {
            return Result.NOT_IMPLEMENTED;
        }

        /// <summary>
        /// Clear the list of station players
        /// </summary>
        public Result ClearStations()
        {
            return Result.NOT_IMPLEMENTED;
        }

        /// <summary>
        /// The number of stations available for playout monitoring
        /// </summary>
        public unsafe uint NumberOfStations
        {
            get
            {
                // The count is read live from the native engine on every access.
                return Object->GetNumberOfStations();
            }
        }

        public bool StopAfterEachClip
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public Result StartPlayout()
        {
            return Result.NOT_IMPLEMENTED;
        }

        public void SetCurrentAndNextQueueingClips(PipelineClip current, PipelineClip next)
        {
        }
        #endregion
    }
}
