using System;

using Obratia.Managed.Media;
using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// The <c>PipelinePrintEngine</c> instance is equivalent to a
    /// <c>CPipelinePrintEngine</c> in rp188dib.
    /// </summary>
    public class PipelinePrintEngine : PipelineEngine
    {
        #region Constructor / Destructor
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
        protected unsafe PipelinePrintEngine(Dib.CPipelinePrintEngine* @internal)
            : base((Dib.CPipelineEngine*)@internal) { }

        /// <summary>
        /// Creates the engine on the presentation; the wrapper holds the only reference.
        /// </summary>
        public unsafe PipelinePrintEngine(PipelinePresentation presentation)
            : this(Module1.PrintEngineCreate(presentation.Object))
        {
            Module1.ObjectDestroy((Dib.CObject*)Object);
        }

        /// <summary>
        /// Internal-use property
        /// </summary>
        internal unsafe new Dib.CPipelinePrintEngine* Object
        {
            get
            {
                return (Dib.CPipelinePrintEngine*)((PipelineEngine)this).Object;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Start printing
        /// </summary>
        /// <returns>
        /// | <see cref="Result.OK"/> | if the engine was started |
        /// | <see cref="Result.INCONSISTENT_STATE"/> | the rtpable is not setup |
        /// </returns>
        public unsafe Result StartPrint()
        {
            return (Result)Module1.PrintEngineGetStatus(Object);
        }

        /// <summary>
        /// Sets whether the tape should play back rather than start/stop with in/out point
        /// actions. The preview option is equivalent to a continuous loop edit, which is why
        /// preview would not erroneously be used to end a playout without in/out points.
        /// </summary>
        public unsafe bool Preview
        {
            get
            {
                return Object->GetPreview();
            }
            set
            {
                Object->SetPreview(value);
            }
        }
        
        /// <summary>
        /// The preroll used in edits of this session.
        /// </summary>
        public unsafe int Preroll
        {
            get
            {
                return Object->GetPreroll();
            }
            set
            {
                Object->SetPreroll(value);
            }
        }

        /// <summary>
        /// The edit mode that this engine will use
        /// </summary>
        public unsafe PipelineDeviceMessage.EditMode EditMode
        {
            get
            {
                // The native value is cast directly, so both EditMode enumerations must keep
                // identical numeric values.
                return (PipelineDeviceMessage.EditMode)Object->GetEditMode();
            }
            set
            {
                Object->SetEditMode((Dib.CPipelineDeviceMessage.EditMode)value);
            }
        }

        /// <summary>
        /// The edit flags that this engine will use
        /// </summary>
        public unsafe PipelineDeviceMessage.EditFlags EditFlags
        {
            get
            {
                return (PipelineDeviceMessage.EditFlags)Object->GetEditFlags();
            }
            set
            {
                // The flag bits are passed through unchanged, so the managed and native flag
                // values must match bit for bit.
                Object->SetEditFlags((Dib.CPipelineDeviceMessage.EditFlags)value);
            }
        }
        
        /// <summary>
        /// Duplicate the time code for DAE
        /// </summary>
        public unsafe TimeCode StartTime
        {
            // Write-only property. Only the first element of the timecode value reaches the
            // engine.
            set
            {
                Object->SetStartTime(value.Value[0]);
            }
        }

        /// <summary>
        /// Duplicate the time code for DAE
        /// </summary>
        public unsafe TimeCode EndTime
        {
            // Write-only property, same as StartTime. Only the first element of the value is used.
            set
            {
                Object->SetEndTime(value.Value[0]);
            }
        }
        #endregion
    }
}
