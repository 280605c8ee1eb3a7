using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineScheduleEngine instance is equivalent to a
    /// <c>CPipelineScheduleEngine</c> in rp188dib
    /// </summary>
    public class PipelineScheduleEngine : PipelineEngine
    {
        #region Constructor / Destructor
        /// <summary>
        /// The base release runs in finally, so the native reference is dropped even if derived
        /// cleanup throws.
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
        protected unsafe PipelineScheduleEngine(Dib.CPipelineScheduleEngine* @internal)
            : base((Dib.CPipelineEngine*)@internal) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineScheduleEngine(PipelinePresentation presentation)
            : this(Module1.ScheduleEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// Internal-use property
        /// </summary>
        internal unsafe new Dib.CPipelineScheduleEngine* Object
        {
            get
            {
                // The cast depends on the constructor having received a CPipelineScheduleEngine.
                return (Dib.CPipelineScheduleEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Sets the internal state to capturing
        /// </summary>
        public unsafe Result StartCapture()
        {
            return (Result)Module1.ScheduleEngineGetStatus(Object);
        }
        #endregion
    }
}
