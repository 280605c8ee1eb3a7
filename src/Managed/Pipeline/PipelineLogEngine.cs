using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineLogEngine instance is equivalent to a
    /// <c>CPipelineLogEngine</c> in rp188dib
    /// </summary>
    public class PipelineLogEngine : PipelineEngine
    {
        #region Constructor / Destructor
        /// <summary>
        /// The base release runs in finally, so the native reference is dropped whatever derived
        /// cleanup does.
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
        protected unsafe PipelineLogEngine(Dib.CPipelineLogEngine* @internal)
            : base((Dib.CPipelineEngine*)@internal) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelineLogEngine(PipelinePresentation presentation)
            : this(Module1.LogEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// Internal-use property
        /// </summary>
        internal unsafe new Dib.CPipelineLogEngine* Object
        {
            get
            {
                // The cast depends on the constructor having received a CPipelineLogEngine.
                return (Dib.CPipelineLogEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Whether tapes are ejected automatically
        /// </summary>
        public unsafe bool AutomaticallyEjectTapes
        {
            get
            {
                return Object->GetAutomaticallyEjectTapes();
            }
            set
            {
                Object->SetAutomaticallyEjectTapes(value);
            }
        }

        /// <summary>
        /// The preroll used by this engine.
        /// </summary>
        public unsafe int Preroll
        {
            get
            {
                // The value passes through unchanged to the native engine, so its unit and valid
                // range are whatever the engine uses.
                return Object->GetPreroll();
            }
            set
            {
                Object->SetPreroll(value);
            }
        }

        /// <summary>
        /// The postroll used by this engine.
        /// </summary>
        public unsafe int Postroll
        {
            get
            {
                return Object->GetPostroll();
            }
            set
            {
                Object->SetPostroll(value);
            }
        }

        /// <summary>
        /// Sets the internal state to capturing
        /// </summary>
        public unsafe Result StartCapture()
        {
            return (Result)Module1.LogEngineGetStatus(Object);
        }
        #endregion
    }
}
