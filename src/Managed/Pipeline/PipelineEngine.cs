using System;
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;
using Obratia.Managed.Media;
using Obratia.Managed.Net;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This is the base class for the different pipeline engines
    /// </summary>
    public abstract partial class PipelineEngine : PipelineEngineHandle
    {
        /// <summary>
        /// These are the different pipeline operations that can be executed
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// Numeric values are part of the public contract, so reordering or renumbering changes
            /// what callers and stored settings mean.
            /// </summary>
            None        = 0,
            Preview     = 1,
            Capture     = 2,
            Playout     = 3
        }

        /// <summary>
        /// These are the different states the pipeline can be in
        /// </summary>
        public enum State
        {
            /// <summary>
            /// The numbering is fixed, so new states should be added at the end rather than
            /// inserted.
            /// </summary>
            Unknown     = 0,
            Idle        = 1,
            Teardown    = 2,
            Setup       = 3,
            Receive     = 4,
            Preview     = 5,
            Capture     = 6,
            Send        = 7,
            Playout     = 8,
            Reconnect   = 9
        }

        /// <summary>
        /// This should match <c>CPipelineEngine::Type</c> in rp188dib. This is a private type.
        /// </summary>
        internal enum Type
        {
            /// <summary>
            /// Each value must equal its native counterpart, because the number is what crosses the
            /// interop boundary.
            /// </summary>
            TRIGGER             = 0,
            LOG                 = 1,
            SCHEDULE            = 2,
            PRINT               = 3,
            CONTROLLEDPLAYOUT   = 4,
            NULLENGINE          = 5
        }

        #region Public Event Handlers
        /// <summary>
        /// This function prototype is used for receiving state changed
        /// notifications from the pipeline
        /// </summary>
        /// <param name="state">This parameter indicates the new state</param>
        public delegate void StateChangedHandler(State state);

        /// <summary>
        /// This function prototype is used for receiving session information
        /// notifications from the pipeline
        /// </summary>
        /// <param name="engineEvent">This parameter indicates the new engine event</param>
        public delegate void SessionEventHandler(Event engineEvent);

        /// <summary>
        /// This function prototype is used for receiving session error
        /// notifications from the pipeline engine
        /// </summary>
        /// <param name="error">This parameter indicates the error</param>
        public delegate void SessionErrorHandler(Result error);

        /// <summary>
        /// This is uesd for playout - the session calls this in a unmanaged thread
        /// </summary>
        /// <param name="frame">the frame being received</param>
        /// <returns>whether the frame can be freed by the stack or needs no free (normally no free)</returns>
        public delegate Result FrameReceivedHandler(RtpFrame frame);
        #endregion

        #region Private Handler Variables
        StateChangedHandler stateDelegate;
        SessionEventHandler eventDelegate;
        SessionErrorHandler errorDelegate;
        FrameReceivedHandler frameDelegate;
        #endregion
        #region Constructor
        /// <summary>
        /// Hands the four handlers to the native engine as function pointers; the engine calls back
        /// through them. The fields keep the delegates alive as long as this wrapper.
        /// </summary>
        protected unsafe PipelineEngine(Dib.CPipelineEngine* @internal)
            : base(@internal)
        {
            stateDelegate = raise_StateChanged;
            eventDelegate = raise_SessionEvent;
            errorDelegate = raise_SessionError;
            frameDelegate = raise_FrameReceived;
            Module1.PipelineEngineSetHandlers(@internal,
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(stateDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(eventDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(errorDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(frameDelegate));
        }
        #endregion

        #region Internal Create Function
        /// <summary>
        /// Wraps a native event in the managed subclass chosen by its runtime class id, so
        /// subscribers can type-test the event they receive.
        /// </summary>
        internal unsafe static Event CreateEngineEvent(Dib.CEvent* @event)
        {
            // The pointer is read as a base object only to obtain its class id. The cast in each
            // case is valid only because that id names the concrete native type.
            switch ((Dib.ClassId)Module1.ObjectGetId((Dib.CObject*)@event))
            {
                case Dib.ClassId.CPipelineClipEvent:
                    return new PipelineClipEvent((Dib.CPipelineClipEvent*)@event);
                case Dib.ClassId.CPipelineWriterEvent:
                    return new PipelineWriterEvent((Dib.CPipelineWriterEvent*)@event);
                case Dib.ClassId.CPipelineLogDeviceTapeEvent:
                    return new PipelineLogDeviceTapeEvent((Dib.CPipelineLogDeviceTapeEvent*)@event);
                case Dib.ClassId.CPipelineDeviceManualEvent:
                    return new PipelineDeviceManualEvent((Dib.CPipelineDeviceManualEvent*)@event);
                case Dib.ClassId.CPipelineDeviceDisconnectedEvent:
                    return new PipelineDeviceDisconnectedEvent((Dib.CPipelineDeviceDisconnectedEvent*)@event);
                case Dib.ClassId.CPipelineDeviceFailedEvent:
                    return new PipelineDeviceFailedEvent((Dib.CPipelineDeviceFailedEvent*)@event);
                case Dib.ClassId.CPipelineDeviceLocalEvent:
                    return new PipelineDeviceLocalEvent((Dib.CPipelineDeviceLocalEvent*)@event);
                case Dib.ClassId.CPipelineDeviceRecordInhibitEvent:
                    return new PipelineDeviceRecordInhibitEvent((Dib.CPipelineDeviceRecordInhibitEvent*)@event);
                case Dib.ClassId.CPipelineDeviceTapeOutEvent:
                    return new PipelineDeviceTapeOutEvent((Dib.CPipelineDeviceTapeOutEvent*)@event);
            }

            // An unrecognised class id yields null rather than a base wrapper, so anything that
            // forwards this result must tolerate null.
            return null;
        }
        #endregion

        #region Public Interface
        public virtual event StateChangedHandler StateChanged;
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// check and the call cannot cause a null dereference.
        /// </summary>
        protected virtual void raise_StateChanged(State state) { StateChangedHandler handler = StateChanged; if (handler != null) handler.Invoke(state); }

        public virtual event SessionEventHandler SessionEvent;
        protected virtual void raise_SessionEvent(Event engineEvent) { SessionEventHandler handler = SessionEvent; if (handler != null) handler.Invoke(engineEvent); }

        public virtual event SessionErrorHandler SessionError;
        protected virtual void raise_SessionError(Result error) { SessionErrorHandler handler = SessionError; if (handler != null) handler.Invoke(error); }

        /// <summary>
        /// Per the delegate's own remarks, this can be raised on an unmanaged thread, so
        /// subscribers must not assume they are on a UI thread.
        /// </summary>
        public virtual event FrameReceivedHandler FrameReceived;
        /// <summary>
        /// With no subscriber, OK is reported. The Result is passed back as is, so a subscriber's
        /// return value decides the frame's outcome.
        /// </summary>
        protected virtual Result raise_FrameReceived(RtpFrame frame) { FrameReceivedHandler handler = FrameReceived; return handler != null ? handler.Invoke(frame) : Result.OK; }

        /// <summary>
        /// The number of clips for object
        /// </summary>
        public unsafe uint NumberOfClips
        {
            get
            {
                return (uint)Module1.PipelineEngineGetStateValue(Object);
            }
        }                        
        
        /// <summary>
        /// This toggles whether the engine running ignores timecode
        /// discontinuities, which is usually a playout problem when syncing
        /// to external sources.
        /// </summary>
        public unsafe bool IgnoreDiscontinuities
        {
            get
            {
                return Object->GetIgnoreDiscontinuities();
            }
            set
            {
                Object->SetIgnoreDiscontinuities(value);
            }
        }

        /// <summary>
        /// Queue delay is how far ahead the pipeline can seek without
        /// clearing the playout queue. This has no meaning if the pipeline is
        /// in capture.
        /// </summary>
        public unsafe int QueueDelay
        {
            get
            {
                return Module1.PipelineEngineStop(Object);
            }
        }

        /// <summary>
        /// Send a Sony device command directly to the device port. Only works
        /// if a device is active and running.
        /// </summary>
        /// <param name="message">the message to send</param>
        /// <returns>
        /// | <see cref="Result.OK"/> | The message was sent |
        /// | <see cref="Result.ALREADY_INITIALIZED"/> | Pipeline is not setup, so the port is not active |
        /// | <see cref="Result.DEVICE_ERROR"/> | Device is not available |
        /// | <see cref="Result.NOT_IMPLEMENTED"/> | Port does not support command (IP?) |
        /// | <see cref="Result.UNSUPPORTED"/> | Device does not support message |
        /// | <see cref="Result.WRITE_ERROR"/> | Device port not responding |
        /// | <see cref="Result.INCONSISTENT_STATE"/> | There is no device attached to the port |
        /// </returns>
        public unsafe Result SendSonyDeviceCommand(PipelineDeviceMessage message)
        {
            // The native result code is cast straight to Result, so the two enumerations must keep
            // identical numbering.
            return (Result)Module1.PipelineEngineSendMessage(Object, message.Object);
        }
        #endregion
    }
}
