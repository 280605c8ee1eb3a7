/*
 * Runs a capture pipeline over unmanaged records. An engine connects a CaptureDevice found through
 * its presentation's host and keeps it in Attached, keyed by the engine's address. Each device
 * frame then comes back through EngineFrame, becomes a frame record and goes to the managed frame
 * handler; on a trigger engine, TriggersWrite also writes it into the clips of active triggers,
 * which open, grow and close while raising clip and writer events. Deck control goes through Sony
 * 9-pin blocks that EngineSend executes, reporting each reply as a frame and each refusal as
 * events. HoldSlot, ReleaseSlot, ObjectAddRef and ObjectDestroy keep the reference counts paired.
 */
using System;
using System.Collections.Generic;
using Obratia.Dib;
using Obratia.Stubs;
using Obratia.Managed.Pipeline;
using AtomType = Obratia.Managed.Media.AtomType;
using ClipEventCode = Obratia.Managed.Pipeline.PipelineClipEvent.EventCode;
using ClipState = Obratia.Managed.Pipeline.PipelineClip.ClipState;
using MediaAudio = Obratia.Managed.Media.AudioFormat;
using MediaType = Obratia.Managed.Net.RtpFrame.MediaType;
using Result = Obratia.Managed.Result;

/// <summary>
/// Presentations, engines and their devices, triggers, clips, metadata, events and device messages.
/// </summary>
internal unsafe partial class Module1
{
	/// <summary>
	/// 30 frames a second for 24 hours, which is 2,592,000 frames; TriggerStart answers
	/// NOT_SUPPORTED for any longer duration.
	/// </summary>
	internal const int MaximumClipFrames = 30 * 60 * 60 * 24;
	/// <summary>
	/// Every engine starts with this QueueDelay, which PipelineEngineStop returns.
	/// </summary>
	private const int DefaultQueueDelay = 3;
	/// <summary>
	/// Stored as the Value of new log and print devices. PrintEngineGetStatus cues that many frames
	/// before the edit's start: a start at frame 1000 cues at 850.
	/// </summary>
	private const int DefaultPreroll = 150;

	#region Presentation
	internal static CPipelinePresentation* PresentationCreate()
	{
		CPipelinePresentation* p = ObjectCreate<CPipelinePresentation>(ClassId.CPipelinePresentation);
		// Auto until the caller sets a time base.
		p->TimeBase = CPipelineClient.TimeBase.Auto;
		return p;
	}

	internal static void PresentationSetName(CPipelinePresentation* p, sbyte* name)
	{
		// EngineConnect reads this host string to choose the device.
		SetStringSlot(&p->Host, name);
	}

	internal static CPipelineClient.TimeBase PresentationGetTimeBase(CPipelinePresentation* p)
	{
		return p->TimeBase;
	}

	internal static void PresentationSetTimeBase(CPipelinePresentation* p, CPipelineClient.TimeBase value)
	{
		p->TimeBase = value;
	}

	/// <summary>
	/// A QuickTime presentation's own frame rate, 29.97 for any other.
	/// </summary>
	private static double PresentationFrameRate(CPipelinePresentation* p)
	{
		// The class id is checked before the cast, so only a QuickTime presentation is read as
		// one. A rate of 0 or below falls back to 29.97, as does a null presentation.
		if (p != null && p->Base.Id == ClassId.CPipelineQuickTimePresentation && ((CPipelineQuickTimePresentation*)p)->FrameRate > 0)
			return ((CPipelineQuickTimePresentation*)p)->FrameRate;
		return 29.97;
	}
	#endregion

	#region Engine
	/// <summary>
	/// T must begin with the engine record, because all fields are set through the CPipelineEngine
	/// cast. The presentation is held here and released in EngineDispose.
	/// </summary>
	private static T* EngineCreate<T>(ClassId id, CPipelinePresentation* presentation) where T : unmanaged
	{
		CPipelineEngine* e = (CPipelineEngine*)ObjectCreate<T>(id);
		e->Current = CPipelineEngine.State.Idle;
		e->QueueDelay = DefaultQueueDelay;
		HoldSlot(&e->Presentation, (CObject*)presentation);
		return (T*)e;
	}

	internal static CPipelineTriggerEngine* TriggerEngineCreate(CPipelinePresentation* presentation)
	{
		return EngineCreate<CPipelineTriggerEngine>(ClassId.CPipelineTriggerEngine, presentation);
	}

	internal static CPipelineLogEngine* LogEngineCreate(CPipelinePresentation* presentation)
	{
		CPipelineLogEngine* e = EngineCreate<CPipelineLogEngine>(ClassId.CPipelineLogEngine, presentation);
		CPipelineLogDevice* device = ObjectCreate<CPipelineLogDevice>(ClassId.CPipelineLogDevice);
		// The device is kept as its address in an int field; the log and print start paths cast it
		// back.
		e->Device = (int)device;
		PipelineDeviceSetStateValue((CPipelineDevice*)device, DefaultPreroll);
		// Preroll 150 frames through the device's Value, postroll 5.
		SetLogDevicePostroll(device, 5);
		return e;
	}

	internal static CPipelineScheduleEngine* ScheduleEngineCreate(CPipelinePresentation* presentation)
	{
		return EngineCreate<CPipelineScheduleEngine>(ClassId.CPipelineScheduleEngine, presentation);
	}

	internal static CPipelinePrintEngine* PrintEngineCreate(CPipelinePresentation* presentation)
	{
		CPipelinePrintEngine* e = EngineCreate<CPipelinePrintEngine>(ClassId.CPipelinePrintEngine, presentation);
		CPipelinePrintDevice* device = ObjectCreate<CPipelinePrintDevice>(ClassId.CPipelinePrintDevice);
		e->Device = (int)device;
		PipelineDeviceSetStateValue((CPipelineDevice*)device, DefaultPreroll);
		// Print devices start in assemble edit mode; PrintEngineGetStatus sends this mode byte
		// with the edit.
		SetPrintEditMode(device, CPipelineDeviceMessage.EditMode.Assemble);
		return e;
	}

	internal static CPipelineControlledPlayoutEngine* ControlledPlayoutEngineCreate(CPipelinePresentation* presentation)
	{
		return EngineCreate<CPipelineControlledPlayoutEngine>(ClassId.CPipelineControlledPlayoutEngine, presentation);
	}

	internal static CPipelineNullEngine* NullEngineCreate(CPipelinePresentation* presentation)
	{
		return EngineCreate<CPipelineNullEngine>(ClassId.CPipelineNullEngine, presentation);
	}

	/// <summary>
	/// Keeps the managed handlers as function pointers; the engine calls back through them.
	/// </summary>
	internal static void PipelineEngineSetHandlers(CPipelineEngine* e, IntPtr state, IntPtr @event, IntPtr error, IntPtr frame)
	{
		// The pointers are stored raw. A null one makes RaiseState, RaiseEvent, RaiseError or
		// RaiseFrame skip the call.
		e->StateHandler = (void*)state;
		e->EventHandler = (void*)@event;
		e->ErrorHandler = (void*)error;
		e->FrameHandler = (void*)frame;
	}

	internal static int PipelineEngineGetStateValue(CPipelineEngine* e)
	{
		// Clips counts the clips opened on this engine; TriggersWrite adds one each time a waiting
		// clip opens.
		return e->Clips;
	}

	internal static int PipelineEngineStop(CPipelineEngine* e)
	{
		return e->QueueDelay;
	}

	private static void EngineDispose(CPipelineEngine* e)
	{
		// The session is closed first; the triggers, extra slot and presentation that frame
		// handling reads are released after it.
		SessionClose((int)e);
		if (e->Base.Id == ClassId.CPipelineTriggerEngine)
			TriggerEngineClearTriggers((CPipelineTriggerEngine*)e);
		if (e->Base.Id == ClassId.CPipelineLogEngine || e->Base.Id == ClassId.CPipelinePrintEngine)
			ReleaseSlot((int*)((byte*)e + 4248));
		ReleaseSlot(&e->Presentation);
	}

	private static void RaiseState(CPipelineEngine* e, CPipelineEngine.State state)
	{
		// The state is stored before the handler runs, so a handler that reads the engine sees the
		// new state.
		e->Current = state;
		if (e->StateHandler != null)
			InvokeStateChanged(e->StateHandler, state);
	}

	/// <summary>
	/// Hands the event to the session's handler and drops the creation reference.
	/// </summary>
	private static void RaiseEvent(CPipelineEngine* e, CEvent* @event)
	{
		if (e->EventHandler != null)
			InvokeSessionEvent(e->EventHandler, @event);
		// The event is destroyed even when no handler is set. A caller that needs the event
		// afterwards must add its own reference first, as LogEngineGetStatus does.
		ObjectDestroy((CObject*)@event);
	}

	private static int RaiseError(CPipelineEngine* e, int error)
	{
		if (e->ErrorHandler != null)
			RaiseSessionError(e->ErrorHandler, error);
		// Returning the code lets callers raise and return an error in one expression.
		return error;
	}

	private static T* EventCreate<T>(ClassId id, int code) where T : unmanaged
	{
		CEvent* @event = (CEvent*)ObjectCreate<T>(id);
		@event->Code = code;
		return (T*)@event;
	}

	private static CaptureDevice EngineDevice(CPipelineEngine* e)
	{
		object device;
		// Null means the engine is not connected.
		return Attached.TryGetValue((int)e, out device) ? (CaptureDevice)device : null;
	}

	/// <summary>
	/// Setup: connects the device that the presentation's host names. No device ends the setup
	/// with a session error.
	/// </summary>
	private static CaptureDevice EngineConnect(CPipelineEngine* e, out int result)
	{
		result = 0;
		// An engine that is already connected answers INVALID_OPERATION without changing state, so
		// a second start is refused.
		if (EngineDevice(e) != null)
		{
			result = (int)Result.INVALID_OPERATION;
			return null;
		}
		// Setup is raised before the attempt. On failure, the error goes out first and the engine
		// then returns to Idle.
		RaiseState(e, CPipelineEngine.State.Setup);
		CPipelinePresentation* p = (CPipelinePresentation*)e->Presentation;
		CaptureDevice device = CaptureDevice.Connect(p == null ? null : StringText(p->Host));
		if (device == null)
		{
			result = RaiseError(e, (int)Result.UNSPECIFIED_ERROR);
			RaiseState(e, CPipelineEngine.State.Idle);
			return null;
		}
		// The engine is registered only after success, so EngineDevice and the trigger writes in
		// EngineFrame find the device from here on.
		Attached[(int)e] = device;
		return device;
	}

	/// <summary>
	/// Goes into the running state and lets the device's frames in.
	/// </summary>
	private static int EngineRun(CPipelineEngine* e, CaptureDevice device, CPipelineEngine.State state)
	{
		RaiseState(e, state);
		// The callback captures the engine's address, and each device frame goes to EngineFrame
		// for this engine. The presentation's rate is 29.97 unless it is a QuickTime presentation
		// with its own rate.
		device.Open(PresentationFrameRate((CPipelinePresentation*)e->Presentation), frame => EngineFrame(e, frame));
		return 0;
	}

	private static int EngineStart(CPipelineEngine* e, CPipelineEngine.State state)
	{
		int result;
		CaptureDevice device = EngineConnect(e, out result);
		return device == null ? result : EngineRun(e, device, state);
	}

	internal static int TriggerEngineGetTriggerCount(CPipelineTriggerEngine* e)
	{
		// Starts capture whatever the name says: it connects and runs in the Capture state, or
		// returns the failure code from EngineConnect.
		return EngineStart((CPipelineEngine*)e, CPipelineEngine.State.Capture);
	}

	internal static int ScheduleEngineGetStatus(CPipelineScheduleEngine* e)
	{
		return EngineStart((CPipelineEngine*)e, CPipelineEngine.State.Capture);
	}

	/// <summary>
	/// Logging: the deck's tape is offered to the session as a tape event. A rejected tape, or one
	/// left unaccepted when tapes eject automatically, is ejected; an accepted one plays and logs.
	/// </summary>
	internal static int LogEngineGetStatus(CPipelineLogEngine* o)
	{
		CPipelineEngine* e = (CPipelineEngine*)o;
		int result;
		CaptureDevice device = EngineConnect(e, out result);
		if (device == null)
			return result;
		CPipelineLogDevice* logDevice = (CPipelineLogDevice*)o->Device;
		// With no tape loaded, a tape-out event and an INVALID_OPERATION error are raised and the
		// engine stops, returning that error.
		if (device.Deck.Tape == null)
		{
			RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceTapeOutEvent>(ClassId.CPipelineDeviceTapeOutEvent, 0));
			return EngineStop(e, RaiseError(e, (int)Result.INVALID_OPERATION));
		}
		CPipelineLogDeviceTapeEvent* tape = EventCreate<CPipelineLogDeviceTapeEvent>(ClassId.CPipelineLogDeviceTapeEvent, 0);
		CString* name = StringCreate(device.Deck.Tape);
		SetTapeEventName(tape, name);
		ObjectDestroy((CObject*)name);
		// The extra reference keeps the tape event alive after RaiseEvent drops its own, so the
		// handler's accept or reject answer can still be read.
		ObjectAddRef((CObject*)tape);
		RaiseEvent(e, (CEvent*)tape);
		device.Deck.Tape = StringText(*(int*)((byte*)tape + 20));
		// Example: neither accepted nor rejected, with automatic eject off, gives false, so the
		// tape plays.
		bool eject = GetTapeEventRejected(tape) || (!GetTapeEventAccepted(tape) && GetLogDeviceAutomaticEject(logDevice));
		ObjectDestroy((CObject*)tape);
		if (eject)
		{
			// EngineSend raises a tape-out event for exactly this command pair.
			EngineSend(e, device, SonyBlock(0x20, 0x0F));
			((CPipelineDevice*)logDevice)->Current = CPipelineDevice.State.Ejected;
			return EngineStop(e, 0);
		}
		// A refused play stops the engine with NOT_SUPPORTED. EngineSend has already raised the
		// device failure event; no session error is raised here.
		if (EngineSend(e, device, SonyBlock(0x20, 0x01)) != 0)
			return EngineStop(e, (int)Result.NOT_SUPPORTED);
		((CPipelineDevice*)logDevice)->Current = CPipelineDevice.State.Recording;
		return EngineRun(e, device, CPipelineEngine.State.Capture);
	}

	/// <summary>
	/// Printing: the deck is cued a preroll before the start, given the edit's in and out points
	/// and mode, and started on the edit (or its preview).
	/// </summary>
	internal static int PrintEngineGetStatus(CPipelinePrintEngine* o)
	{
		CPipelineEngine* e = (CPipelineEngine*)o;
		int result;
		CaptureDevice device = EngineConnect(e, out result);
		if (device == null)
			return result;
		CPipelinePrintDevice* printDevice = (CPipelinePrintDevice*)o->Device;
		// A copy, so taking off the preroll leaves o->Start intact. With a start at frame 100 and
		// a preroll of 150, Math.Max clamps the cue to 0.
		CTimeCode cue = o->Start;
		cue.Frames = Math.Max(0, cue.Frames - PipelineDeviceGetStateValue((CPipelineDevice*)printDevice));
		bool preview = GetPrintDevicePreview(printDevice);
		byte[][] edit =
		{
			TimeBlock(0x24, 0x31, &cue),
			TimeBlock(0x44, 0x14, &o->Start),
			TimeBlock(0x44, 0x15, &o->End),
			SonyBlock(0x42, 0x30, (byte)GetPrintEditMode(printDevice), (byte)GetPrintEditFlags(printDevice)),
			SonyBlock(0x20, preview ? (byte)0x40 : (byte)0x42),
		};
		// Blocks go out in order; the first refusal stops the engine, and the blocks already sent
		// stay sent.
		foreach (byte[] block in edit)
		{
			if (EngineSend(e, device, block) != 0)
				return EngineStop(e, RaiseError(e, (int)Result.NOT_SUPPORTED));
			// Reference equality on the array marks the device Cued only after the cue block is
			// acknowledged.
			if (block == edit[0])
				((CPipelineDevice*)printDevice)->Current = CPipelineDevice.State.Cued;
		}
		((CPipelineDevice*)printDevice)->Current = preview ? CPipelineDevice.State.Playing : CPipelineDevice.State.Recording;
		// Print runs in Playout, not Capture.
		return EngineRun(e, device, CPipelineEngine.State.Playout);
	}

	private static int EngineStop(CPipelineEngine* e, int result)
	{
		// Returns its argument unchanged, so callers can stop and return a result in one
		// expression.
		SessionClose((int)e);
		RaiseState(e, CPipelineEngine.State.Idle);
		return result;
	}

	/// <summary>
	/// Sends a command block to the deck, hands its reply on as a Sony frame, and raises the
	/// device event a refusal or an eject calls for. 0 when the deck acknowledged.
	/// </summary>
	private static int EngineSend(CPipelineEngine* e, CaptureDevice device, byte[] command)
	{
		byte[] reply = device.Deck.Execute(command);
		// The reply goes to FrameReceived before any check, so handlers see every reply, refusals
		// included; the record is destroyed once the handler returns.
		CRtpFrame* frame = FrameCreate(ClassId.CPipelineSonyFrame, (int)MediaType.Application, reply, 0);
		frame->Format = 0x736F6E79;
		RaiseFrame(e, frame);
		ObjectDestroy((CObject*)frame);
		// A first reply byte of 0x11 counts as a refusal. A local deck gets a local event;
		// otherwise a record-inhibit event is raised for 20 02 or 20 42 while inhibit is on. A
		// failed event, with reason Local or Command, always follows.
		if (reply[0] == 0x11)
		{
			if (device.Deck.Local)
				RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceLocalEvent>(ClassId.CPipelineDeviceLocalEvent, 0));
			else if (device.Deck.RecordInhibit && command.Length > 1 && command[0] == 0x20 && (command[1] == 0x02 || command[1] == 0x42))
				RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceRecordInhibitEvent>(ClassId.CPipelineDeviceRecordInhibitEvent, 0));
			RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceFailedEvent>(ClassId.CPipelineDeviceFailedEvent, (int)(device.Deck.Local ? PipelineDeviceFailedEvent.ReasonCode.Local : PipelineDeviceFailedEvent.ReasonCode.Command)));
			return (int)Result.NOT_SUPPORTED;
		}
		// Reached only on an acknowledged reply, so a refused eject raises no tape-out event.
		if (command[0] == 0x20 && command[1] == 0x0F)
			RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceTapeOutEvent>(ClassId.CPipelineDeviceTapeOutEvent, 0));
		return 0;
	}

	internal static int PipelineEngineSendMessage(CPipelineEngine* e, CPipelineDeviceMessage* message)
	{
		if (message == null)
			return (int)Result.ARGUMENT_NULL;
		CaptureDevice device = EngineDevice(e);
		// Messages need a connected engine; otherwise the answer is INVALID_OPERATION.
		if (device == null)
			return (int)Result.INVALID_OPERATION;
		// Copies the message's Length bytes out, so only the used part of the block is sent.
		byte[] command = new byte[message->Length];
		for (int i = 0; i < command.Length; i++)
			command[i] = message->Bytes[i];
		return EngineSend(e, device, command);
	}

	/// <summary>
	/// A frame from the device: wrapped as its record, handed to FrameReceived, and on a trigger
	/// engine written into the clips of its active triggers.
	/// </summary>
	private static void EngineFrame(CPipelineEngine* e, DeviceFrame frame)
	{
		CaptureDevice device = EngineDevice(e);
		// A disconnect raises its event and moves the engine to Reconnect; no frame record is made
		// and no trigger is written.
		if (frame.Kind == DeviceFrameKind.Disconnected)
		{
			RaiseEvent(e, (CEvent*)EventCreate<CPipelineDeviceDisconnectedEvent>(ClassId.CPipelineDeviceDisconnectedEvent, 0));
			RaiseState(e, CPipelineEngine.State.Reconnect);
			return;
		}
		// When TakeLocalChange reports true, a manual event carries the deck's current Local flag
		// ahead of this frame.
		if (device != null && device.Deck.TakeLocalChange())
		{
			CPipelineDeviceManualEvent* manual = EventCreate<CPipelineDeviceManualEvent>(ClassId.CPipelineDeviceManualEvent, 0);
			SetManualEventFlag(manual, device.Deck.Local);
			RaiseEvent(e, (CEvent*)manual);
		}
		CRtpFrame* record;
		switch (frame.Kind)
		{
			case DeviceFrameKind.Video:
				record = FrameCreate(ClassId.CRtpVideoFrame, (int)MediaType.Video, frame.Data, frame.Number);
				break;
			case DeviceFrameKind.Audio:
				record = FrameCreate(ClassId.CPipelinePcmAudioFrame, (int)MediaType.Audio, frame.Data, frame.Number);
				record->Format = (uint)MediaAudio.Int16Little;
				record->Channels = frame.Channels;
				record->Rate = frame.Rate;
				break;
			default:
				record = FrameCreate(ClassId.CPipelineAtomFrame, (int)MediaType.Application, null, frame.Number);
				record->Format = 0x61746F6D;
				// Each atom frame asks the deck for data with a fresh 61 0C 01 block; with no
				// device, the Sony atom is empty.
				CAtom* sony = AtomCreate(ClassId.CDefaultAtom, (uint)AtomType.Sony, device == null ? new byte[0] : device.Deck.Execute(SonyBlock(0x61, 0x0C, 0x01)));
				CAtom* time = AtomCreate(ClassId.CAtom, (uint)AtomType.Time, frame.Data);
				// The Time atom heads the chain and links to the Sony atom, and the record points
				// at the Time atom.
				time->Next = (int)sony;
				record->Atoms = (int)time;
				break;
		}
		RaiseFrame(e, record);
		// Trigger writes happen only while the engine is still in Attached and only for trigger
		// engines.
		if (Attached.ContainsKey((int)e) && e->Base.Id == ClassId.CPipelineTriggerEngine)
			TriggersWrite((CPipelineTriggerEngine*)e, record, frame.Kind);
		// Clips keep their own references through HoldSlot, so dropping the record here does not
		// free a frame a clip holds.
		ObjectDestroy((CObject*)record);
	}

	private static int RaiseFrame(CPipelineEngine* e, CRtpFrame* frame)
	{
		// With no handler, the frame counts as handled with 0.
		return e->FrameHandler == null ? 0 : DispatchFrameReceived(e->FrameHandler, frame);
	}
	#endregion

	#region Devices
	internal static CPipelineDevice.State PipelineDeviceGetState(CPipelineDevice* device)
	{
		return device->Current;
	}

	internal static int PipelineDeviceGetStateValue(CPipelineDevice* device)
	{
		return device->Value;
	}

	internal static void PipelineDeviceSetStateValue(CPipelineDevice* device, int value)
	{
		device->Value = value;
	}
	#endregion

	#region Triggers
	internal static int TriggerEngineAddTrigger(CPipelineTriggerEngine* e, CPipelineTrigger* trigger)
	{
		if (trigger == null)
			return (int)Result.ARGUMENT_NULL;
		int result = 0;
		ObjectLock((CObject*)e);
		// The trigger slots start at this offset, with Count entries in use, packed from the
		// front.
		int* slots = (int*)((byte*)e + 4252);
		for (int i = 0; i < e->Count; i++)
			if (slots[i] == (int)trigger)
				result = (int)Result.INVALID_OPERATION;
		if (result == 0 && e->Count == CPipelineTriggerEngine.MaximumTriggers)
			result = (int)Result.ARRAY_FULL;
		if (result == 0)
		{
			// The list owns one reference per trigger, which TriggerEngineRemoveTrigger drops; the
			// back-pointer lets TriggerComplete raise close events on this engine.
			ObjectAddRef((CObject*)trigger);
			slots[e->Count++] = (int)trigger;
			trigger->Engine = (int)e;
		}
		ObjectUnlock((CObject*)e);
		return result;
	}

	/// <summary>
	/// Only a completed trigger is removed.
	/// </summary>
	internal static int TriggerEngineRemoveTrigger(CPipelineTriggerEngine* e, CPipelineTrigger* trigger)
	{
		// The result stays INVALID_OPERATION when the trigger is absent or has not completed.
		int result = (int)Result.INVALID_OPERATION;
		ObjectLock((CObject*)e);
		int* slots = (int*)((byte*)e + 4252);
		for (int i = 0; i < e->Count; i++)
		{
			if (slots[i] != (int)trigger || trigger->Current != CPipelineTrigger.State.Completed)
				continue;
			// Later entries shift down to keep the list packed, and the freed last slot is zeroed.
			for (int j = i + 1; j < e->Count; j++)
				slots[j - 1] = slots[j];
			slots[--e->Count] = 0;
			trigger->Engine = 0;
			ObjectDestroy((CObject*)trigger);
			result = 0;
			break;
		}
		ObjectUnlock((CObject*)e);
		return result;
	}

	/// <summary>
	/// Each trigger forgets the engine before Module1.RecordMembers.cs's ClearTriggers lets go of them all.
	/// </summary>
	internal static int TriggerEngineClearTriggers(CPipelineTriggerEngine* e)
	{
		ObjectLock((CObject*)e);
		int* slots = (int*)((byte*)e + 4252);
		// Only back-pointers that still name this engine are cleared, so a later TriggerComplete
		// raises no close event on it.
		for (int i = 0; i < e->Count; i++)
			if (((CPipelineTrigger*)slots[i])->Engine == (int)e)
				((CPipelineTrigger*)slots[i])->Engine = 0;
		ObjectUnlock((CObject*)e);
		return ClearTriggers(e);
	}

	internal static CPipelineManualTrigger* ManualTriggerCreate()
	{
		return ObjectCreate<CPipelineManualTrigger>(ClassId.CPipelineManualTrigger);
	}

	internal static CPipelineBreakTrigger* BreakTriggerCreate()
	{
		return ObjectCreate<CPipelineBreakTrigger>(ClassId.CPipelineBreakTrigger);
	}

	private static void TriggerDispose(CPipelineTrigger* t)
	{
		ReleaseSlot(&t->Clip);
		ReleaseSlot(&t->Convention);
		ReleaseSlot(&t->Metadata);
	}

	/// <summary>
	/// Readies a clip for the trigger: it opens on the next frame of a capturing engine, and closes
	/// after duration frames (0: when stopped). A duration must be 0 or from 2 to
	/// MaximumClipFrames.
	/// </summary>
	private static int TriggerStart(CPipelineTrigger* t, CPipelineFileNamingConvention* convention, int duration, CPipelineMetadata* metadata)
	{
		// 0 means no length, closing only when stopped. Example: 1 gives ARGUMENT_OUT_OF_RANGE, 2
		// is the shortest allowed.
		if (duration < 0 || duration == 1)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		if (duration > MaximumClipFrames)
			return (int)Result.NOT_SUPPORTED;
		int result = (int)Result.INVALID_OPERATION;
		ObjectLock((CObject*)t);
		// An active trigger cannot restart; a waiting or completed one is given a fresh clip,
		// convention, metadata and duration.
		if (t->Current != CPipelineTrigger.State.Active)
		{
			HoldSlot(&t->Convention, (CObject*)convention);
			HoldSlot(&t->Metadata, (CObject*)metadata);
			t->Duration = duration;
			CPipelineClip* clip = ClipCreate(convention, metadata);
			HoldSlot(&t->Clip, (CObject*)clip);
			// Drops the creation reference, which leaves the trigger's slot as the clip's only
			// owner.
			ObjectDestroy((CObject*)clip);
			t->Current = CPipelineTrigger.State.Active;
			result = 0;
		}
		ObjectUnlock((CObject*)t);
		return result;
	}

	/// <summary>
	/// Closes the clip of an active trigger; a trigger that was not started answers BAD_ORDER_ERROR.
	/// </summary>
	private static int TriggerStop(CPipelineTrigger* t)
	{
		int result = (int)Result.BAD_ORDER_ERROR;
		ObjectLock((CObject*)t);
		if (t->Current == CPipelineTrigger.State.Active)
		{
			TriggerComplete(t);
			result = 0;
		}
		ObjectUnlock((CObject*)t);
		return result;
	}

	private static void TriggerComplete(CPipelineTrigger* t)
	{
		// Callers hold the trigger's lock. A clip still Waiting closes with no event; an opened
		// one raises Close only while the trigger has an engine.
		CPipelineClip* clip = (CPipelineClip*)t->Clip;
		t->Current = CPipelineTrigger.State.Completed;
		bool opened = clip->State == (int)ClipState.Opened;
		clip->State = (int)ClipState.Closed;
		if (opened && t->Engine != 0)
			RaiseClipEvent((CPipelineEngine*)t->Engine, clip, (int)ClipEventCode.Close);
	}

	private static CPipelineClip* TriggerGetClip(CPipelineTrigger* t)
	{
		ObjectLock((CObject*)t);
		CPipelineClip* clip = (CPipelineClip*)t->Clip;
		// The caller receives an added reference and must release it; a trigger with no clip gives
		// null.
		if (clip != null)
			ObjectAddRef((CObject*)clip);
		ObjectUnlock((CObject*)t);
		return clip;
	}

	internal static int ManualTriggerConfigure(CPipelineManualTrigger* t, CPipelineFileNamingConvention* convention, int duration, CPipelineMetadata* metadata)
	{
		return TriggerStart((CPipelineTrigger*)t, convention, duration, metadata);
	}

	internal static int ManualTriggerReset(CPipelineManualTrigger* t)
	{
		return TriggerStop((CPipelineTrigger*)t);
	}

	/// <summary>
	/// Forgets the clip, so the trigger can start again.
	/// </summary>
	internal static void ManualTriggerFire(CPipelineManualTrigger* t)
	{
		CPipelineTrigger* trigger = (CPipelineTrigger*)t;
		ObjectLock((CObject*)t);
		if (trigger->Current == CPipelineTrigger.State.Active)
			TriggerComplete(trigger);
		// After this, the getters return null until the next start makes a new clip.
		ReleaseSlot(&trigger->Clip);
		trigger->Current = CPipelineTrigger.State.Waiting;
		ObjectUnlock((CObject*)t);
	}

	internal static CPipelineClip* ManualTriggerGetClip(CPipelineManualTrigger* t)
	{
		return TriggerGetClip((CPipelineTrigger*)t);
	}

	internal static int BreakTriggerConfigure(CPipelineBreakTrigger* t, CPipelineFileNamingConvention* convention, int duration, CPipelineMetadata* metadata)
	{
		return TriggerStart((CPipelineTrigger*)t, convention, duration, metadata);
	}

	/// <summary>
	/// Stops the trigger whatever the name says, answering BAD_ORDER_ERROR if it was not active.
	/// </summary>
	internal static int BreakTriggerGetState(CPipelineBreakTrigger* t)
	{
		return TriggerStop((CPipelineTrigger*)t);
	}

	internal static CPipelineClip* BreakTriggerGetClip(CPipelineBreakTrigger* t)
	{
		return TriggerGetClip((CPipelineTrigger*)t);
	}

	/// <summary>
	/// Writes a frame into the clip of every active trigger: a video frame opens a waiting clip and
	/// adds a frame (with progress for a clip that has a duration); audio and atoms join the clip's
	/// last frame. A clip at its duration closes on the next video frame, its last frame whole.
	/// </summary>
	private static void TriggersWrite(CPipelineTriggerEngine* e, CRtpFrame* frame, DeviceFrameKind kind)
	{
		// Triggers are snapshot with a reference each under the engine lock. Each can then be
		// locked on its own, and a trigger removed meanwhile stays alive until its reference is
		// dropped below.
		List<int> triggers = new List<int>();
		ObjectLock((CObject*)e);
		for (int i = 0; i < e->Count; i++)
		{
			int trigger = *(int*)((byte*)e + 4252 + i * 4);
			ObjectAddRef((CObject*)trigger);
			triggers.Add(trigger);
		}
		ObjectUnlock((CObject*)e);
		foreach (int address in triggers)
		{
			CPipelineTrigger* t = (CPipelineTrigger*)address;
			ObjectLock((CObject*)t);
			CPipelineClip* clip = (CPipelineClip*)t->Clip;
			if (t->Current == CPipelineTrigger.State.Active && clip != null)
			{
				// Audio and atom frames only join a clip that is already open; they never open
				// one.
				if (kind != DeviceFrameKind.Video)
				{
					if (clip->State == (int)ClipState.Opened)
						ClipJoin(clip, frame, kind);
				}
				else if (t->Duration > 0 && clip->Frames >= t->Duration)
					TriggerComplete(t);
				else
				{
					if (clip->State == (int)ClipState.Waiting)
					{
						clip->State = (int)ClipState.Opened;
						// The clip holds the presentation from the moment it opens, so its rate
						// outlives the engine.
						HoldSlot(&clip->Presentation, (CObject*)e->Base.Presentation);
						// MediaStart is reset for the presentation's rate, then takes the opening
						// frame's TimeCode as its frame count, which later reads subtract.
						TimeCodeSetFromSeconds(&clip->MediaStart, PresentationFrameRate((CPipelinePresentation*)clip->Presentation), true);
						clip->MediaStart.Frames = frame->TimeCode;
						e->Base.Clips++;
						RaiseClipEvent((CPipelineEngine*)e, clip, (int)ClipEventCode.Open);
					}
					ClipAppend(clip, frame);
					if (t->Duration > 0)
					{
						CPipelineWriterEvent* progress = EventCreate<CPipelineWriterEvent>(ClassId.CPipelineWriterEvent, (int)PipelineWriterEvent.EventCode.Progress);
						HoldSlot(&progress->Base.Clip, (CObject*)clip);
						// Example: after the third of five frames, progress is 0.6.
						progress->Progress = (double)clip->Frames / t->Duration;
						RaiseEvent((CPipelineEngine*)e, (CEvent*)progress);
					}
				}
			}
			ObjectUnlock((CObject*)t);
			// Releases the snapshot reference taken above, after the unlock.
			ObjectDestroy((CObject*)t);
		}
	}

	private static void RaiseClipEvent(CPipelineEngine* e, CPipelineClip* clip, int code)
	{
		CPipelineClipEvent* @event = EventCreate<CPipelineClipEvent>(ClassId.CPipelineClipEvent, code);
		// The event holds the clip until the event is destroyed in RaiseEvent.
		HoldSlot(&@event->Clip, (CObject*)clip);
		RaiseEvent(e, (CEvent*)@event);
	}
	#endregion

	#region Clip
	private static CPipelineClip* ClipCreate(CPipelineFileNamingConvention* convention, CPipelineMetadata* metadata)
	{
		CPipelineClip* clip = ObjectCreate<CPipelineClip>(ClassId.CPipelineClip);
		HoldSlot(&clip->Convention, (CObject*)convention);
		HoldSlot(&clip->Metadata, (CObject*)metadata);
		clip->Identifier.Value = Guid.NewGuid();
		// 29.97 until the clip opens and takes the presentation's rate.
		TimeCodeSetFromSeconds(&clip->MediaStart, 29.97, true);
		return clip;
	}

	private static void ClipDispose(CPipelineClip* clip)
	{
		ReleaseSlot(&clip->Path);
		ReleaseSlot(&clip->Tape);
		ReleaseSlot(&clip->Convention);
		ReleaseSlot(&clip->Metadata);
		ReleaseSlot(&clip->Presentation);
		int* slots = (int*)clip->Slots;
		// Each frame owns three slots, for video, audio and atoms; only the Frames * 3 used ones
		// are released, not the spare capacity.
		for (int i = 0; i < clip->Frames * 3; i++)
			ReleaseSlot(&slots[i]);
		delete(slots);
	}

	/// <summary>
	/// A new frame slot for the video frame, the slots growing by doubling.
	/// </summary>
	private static void ClipAppend(CPipelineClip* clip, CRtpFrame* frame)
	{
		if (clip->Frames == clip->Capacity)
		{
			// Example: capacity 0 grows to 16, then 16 to 32, and so on; each frame takes 12
			// bytes.
			int capacity = Math.Max(16, clip->Capacity * 2);
			int* slots = (int*)@new((uint)capacity * 12u);
			// Only the used bytes, Frames * 12, are copied; the first growth copies nothing.
			Buffer.MemoryCopy((void*)clip->Slots, slots, capacity * 12L, clip->Frames * 12L);
			delete((void*)clip->Slots);
			clip->Slots = (int)slots;
			clip->Capacity = capacity;
		}
		// The video frame takes the first slot of the new triple.
		HoldSlot((int*)clip->Slots + clip->Frames * 3, (CObject*)frame);
		clip->Frames++;
	}

	private static void ClipJoin(CPipelineClip* clip, CRtpFrame* frame, DeviceFrameKind kind)
	{
		// Audio or atoms with no frame yet in the clip are dropped.
		if (clip->Frames == 0)
			return;
		// Audio goes to the second slot of the last triple and atoms to the third. Example with 4
		// frames: audio lands at int 10.
		int* slot = (int*)clip->Slots + (clip->Frames - 1) * 3 + (kind == DeviceFrameKind.Audio ? 1 : 2);
		// Only the first audio or atom frame for each video frame is kept; later ones are dropped.
		if (*slot == 0)
			HoldSlot(slot, (CObject*)frame);
	}

	internal static void PipelineClipGetNameByString(CPipelineClip* clip, sbyte* path)
	{
		SetStringSlot(&clip->Path, path);
	}

	internal static void PipelineClipSetTitle(CPipelineClip* clip, sbyte* tape)
	{
		SetStringSlot(&clip->Tape, tape);
	}

	private static CObject* Held(int slot)
	{
		// The caller receives its own reference; an empty slot gives null with nothing added.
		if (slot != 0)
			ObjectAddRef((CObject*)slot);
		return (CObject*)slot;
	}

	internal static CPipelineFileNamingConvention* PipelineClipGetFileNamingConvention(CPipelineClip* clip)
	{
		return (CPipelineFileNamingConvention*)Held(clip->Convention);
	}

	internal static void PipelineClipSetFileNamingConvention(CPipelineClip* clip, CPipelineFileNamingConvention* convention)
	{
		HoldSlot(&clip->Convention, (CObject*)convention);
	}

	internal static CPipelineMetadata* PipelineClipGetMetadata(CPipelineClip* clip)
	{
		return (CPipelineMetadata*)Held(clip->Metadata);
	}

	internal static void PipelineClipSetMetadata(CPipelineClip* clip, CPipelineMetadata* metadata)
	{
		HoldSlot(&clip->Metadata, (CObject*)metadata);
	}

	internal static CPipelinePresentation* PipelineClipGetPresentation(CPipelineClip* clip)
	{
		return (CPipelinePresentation*)Held(clip->Presentation);
	}

	internal static int PipelineClipGetClipState(CPipelineClip* clip)
	{
		return clip->State;
	}

	internal static int PipelineClipGetFrameCount(CPipelineClip* clip)
	{
		return clip->Frames;
	}

	/// <summary>
	/// The frames the reader has left from its position.
	/// </summary>
	internal static int PipelineClipGetStatus(CPipelineClip* clip)
	{
		return clip->Frames - clip->Reader;
	}

	internal static void PipelineClipSeek(CPipelineClip* clip, CTimeCode start)
	{
		clip->MediaStart = start;
	}

	/// <summary>
	/// Puts the reader at the time, which must lie within the clip (or at its end).
	/// </summary>
	internal static int PipelineClipGetFrameAt(CPipelineClip* clip, CTimeCode time)
	{
		// The index is counted from MediaStart's frames. Example: MediaStart 100 and time 103 give
		// index 3. An index equal to Frames is accepted as the end.
		int index = time.Frames - clip->MediaStart.Frames;
		if (index < 0 || index > clip->Frames)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		clip->Reader = index;
		return 0;
	}

	/// <summary>
	/// Copies the clip's video, audio and atoms at the time into the given frames.
	/// </summary>
	internal static int PipelineClipReadFrames(CPipelineClip* clip, CTimeCode time, CRtpVideoFrame* video, CRtpAudioFrame* audio, CRtpApplicationFrame* application)
	{
		int index = time.Frames - clip->MediaStart.Frames;
		// Unlike GetFrameAt, the end itself is refused, since a frame must exist to be read.
		if (index < 0 || index >= clip->Frames)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		int* slots = (int*)clip->Slots + index * 3;
		FrameCopy((CRtpFrame*)video, (CRtpFrame*)slots[0]);
		FrameCopy((CRtpFrame*)audio, (CRtpFrame*)slots[1]);
		FrameCopy((CRtpFrame*)application, (CRtpFrame*)slots[2]);
		// The reader moves past the frame read, so GetStatus then counts one fewer.
		clip->Reader = index + 1;
		return 0;
	}

	internal static _Guid* PipelineClipGetIdentifier(CPipelineClip* clip)
	{
		// A heap copy that the caller owns and must free.
		_Guid* identifier = (_Guid*)@new((uint)sizeof(_Guid));
		*identifier = clip->Identifier;
		return identifier;
	}
	#endregion

	#region Metadata
	internal static CPipelineMetadata* MetadataCreate()
	{
		return ObjectCreate<CPipelineMetadata>(ClassId.CPipelineMetadata);
	}

	private static void MetadataSet(CPipelineMetadata* m, CPipelineMetadata.Field field, sbyte* text)
	{
		// The fields form an array indexed by the Field value; each holds a string slot.
		SetStringSlot(&m->Fields[(int)field], text);
	}

	internal static void PipelineMetadataSetTitle(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Author, text); }
	internal static void PipelineMetadataSetAuthor(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Comment, text); }
	internal static void PipelineMetadataSetComment(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Copyright, text); }
	internal static void PipelineMetadataSetCopyright(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.CreationDate, text); }
	internal static void PipelineMetadataSetDescription(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Description, text); }
	internal static void PipelineMetadataSetKeywords(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Director, text); }
	internal static void PipelineMetadataSetLocation(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Genre, text); }
	internal static void PipelineMetadataSetSubject(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Information, text); }
	internal static void PipelineMetadataSetCategory(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Keywords, text); }
	internal static void PipelineMetadataSetLanguage(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Producer, text); }
	internal static void PipelineMetadataSetRating(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Title, text); }
	internal static void PipelineMetadataSetOwner(CPipelineMetadata* m, sbyte* text) { MetadataSet(m, CPipelineMetadata.Field.Pipeline, text); }
	#endregion

	#region Events
	internal static CPipelineClip* ClipEventGetClip(CPipelineClipEvent* @event)
	{
		return (CPipelineClip*)Held(@event->Clip);
	}

	internal static int ClipEventGetType(CPipelineClipEvent* @event)
	{
		return @event->Base.Code;
	}

	internal static double WriterEventGetTime(CPipelineWriterEvent* @event)
	{
		return @event->Progress;
	}

	internal static bool WriterEventIsComplete(CPipelineWriterEvent* @event)
	{
		return @event->Cancelled;
	}

	internal static int DeviceFailedEventGetReason(CPipelineDeviceFailedEvent* @event)
	{
		return @event->Base.Code;
	}

	#endregion

	#region Device messages
	/// <summary>
	/// A Sony 9-pin block: the bytes given (command and count, code, data), then their checksum,
	/// the low byte of their sum.
	/// </summary>
	internal static byte[] SonyBlock(params byte[] bytes)
	{
		// The block is one byte longer, for the checksum.
		byte[] block = new byte[bytes.Length + 1];
		bytes.CopyTo(block, 0);
		foreach (byte value in bytes)
			block[bytes.Length] += value;
		return block;
	}

	internal static CPipelineDeviceMessage* MessageCreate(byte[] block)
	{
		CPipelineDeviceMessage* message = ObjectCreate<CPipelineDeviceMessage>(ClassId.CPipelineDeviceMessage);
		message->Length = block.Length;
		for (int i = 0; i < block.Length; i++)
			message->Bytes[i] = block[i];
		return message;
	}

	private static byte Bcd(int value)
	{
		// Example: 59 becomes 0x59; values above 99 do not fit one BCD byte.
		return (byte)(value / 10 << 4 | value % 10);
	}

	/// <summary>
	/// A command whose data is the timecode as BCD: frames, seconds, minutes, hours.
	/// </summary>
	private static byte[] TimeBlock(byte command, byte code, CTimeCode* time)
	{
		// A timecode with no modulus sends four zero bytes.
		if (time->Modulus == 0)
			return SonyBlock(command, code, 0, 0, 0, 0);
		// Example: 00:10:00;02 gives data bytes 02 00 10 00.
		return SonyBlock(command, code, Bcd(TimeCodeGetFrameField(time)), Bcd(TimeCodeGetSecondsPart(time)), Bcd(TimeCodeGetMinutes(time)), Bcd(TimeCodeGetHours(time)));
	}

	/// <summary>
	/// A speed command: forward code for a positive speed, reverse for a negative one.
	/// </summary>
	private static CPipelineDeviceMessage* SpeedMessage(byte forward, short speed)
	{
		// Example: speed -300 with forward code 0x13 sends code 0x23 and data 255, the magnitude
		// capped at 255.
		return MessageCreate(SonyBlock(0x21, speed < 0 ? (byte)(forward + 0x10) : forward, (byte)Math.Min(255, Math.Abs((int)speed))));
	}

	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateEmpty() { return MessageCreate(SonyBlock(0x20, 0x00)); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateDefault() { return MessageCreate(SonyBlock(0x20, 0x01)); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateNull() { return MessageCreate(SonyBlock(0x20, 0x20)); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateAlt() { return MessageCreate(SonyBlock(0x20, 0x10)); }
	/// <summary>
	/// The same cue block that PrintEngineGetStatus sends first.
	/// </summary>
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateFromTime(CTimeCode time) { return MessageCreate(TimeBlock(0x24, 0x31, &time)); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateFromError(short speed) { return SpeedMessage(0x13, speed); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateFromStatus(short speed) { return SpeedMessage(0x12, speed); }
	internal static CPipelineDeviceMessage* PipelineDeviceMessageCreateFromCode(short speed) { return SpeedMessage(0x11, speed); }
	#endregion
}
