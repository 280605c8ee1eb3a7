using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineNullEngine instance is equivalent to a
    /// <c>CPipelineNullEngine</c> in rp188dib
    /// </summary>
    public class PipelineNullEngine : PipelineEngine
    {
        #region Constructor / Destructor
        /// <summary>
        /// The base release runs in finally, so the engine reference is dropped even if derived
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
        /// Internal use constructor
        /// </summary>
        /// <param name="pEngine">pointer to the internal engine</param>
        protected unsafe PipelineNullEngine(Obratia.Dib.CPipelineNullEngine* pEngine)
            : base((Dib.CPipelineEngine*)pEngine) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineNullEngine(PipelinePresentation presentation)
            : this(Module1.NullEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// The cast is valid only because the constructor received a CPipelineNullEngine.
        /// </summary>
        internal unsafe new Dib.CPipelineNullEngine* Object
        {
            get
            {
                return (Dib.CPipelineNullEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion
    }
}
