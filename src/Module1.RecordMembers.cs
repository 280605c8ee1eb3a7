/*
 * Gives native records held in unmanaged memory their copy, teardown and property operations by
 * reading and writing fixed byte offsets through raw pointers. A copy routine for a record that
 * extends another first calls the copy routine of the record it extends and then copies its own
 * fields. For example, the unsigned MKV number copies its object part, then its value part, then
 * its number part, and finally its own 8 bytes at +128. Teardown routines dispose a record and
 * free its storage only when bit 0 of their flag is set. Engine property accessors follow a device
 * pointer stored at +4248 and forward to the device accessors, so device rules such as the
 * postroll clamp also hold when set through an engine.
 */
using System;
using Obratia.Dib;
using System.Runtime.InteropServices;
using Obratia.Managed.Pipeline;
using MediaVideo = Obratia.Managed.Media.VideoFormat;
using Result = Obratia.Managed.Result;

internal partial class Module1
{
	#region ContainerVideoSample
	/// <summary>
	/// Copies the shared sample part through CopyContainerSample, then the 4-byte field at +8, and
	/// hands back the destination o.
	/// </summary>
	unsafe internal static ContainerVideoSample* AssignVideoSample(ContainerVideoSample* o, ContainerVideoSample* t)  // Assignment
	{
		CopyContainerSample((ContainerSample*)o, (ContainerSample*)t);
		*(int*)((byte*)o + 8) = *(int*)((byte*)t + 8);
		return o;
	}

	/// <summary>
	/// VideoSampleDispose always runs first, and the storage is freed only when bit 0 of t is set.
	/// With t = 0 the sample is cleaned up but its memory stays; with t = 1 both happen. The
	/// returned pointer is o in both cases, so after t = 1 it refers to freed storage.
	/// </summary>
	unsafe internal static void* DestroyVideoSample(ContainerVideoSample* o, uint t)  // Destructor
	{
		VideoSampleDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region ContainerAudioSample
	unsafe internal static ContainerAudioSample* AssignAudioSample(ContainerAudioSample* o, ContainerAudioSample* t)  // Assignment
	{
		CopyContainerSample((ContainerSample*)o, (ContainerSample*)t);
		*(int*)((byte*)o + 8) = *(int*)((byte*)t + 8);
		return o;
	}

	/// <summary>
	/// Same order as the video sample teardown: AudioSampleDisposeUnmanaged runs before the
	/// optional delete.
	/// </summary>
	unsafe internal static void* DestroyAudioSample(ContainerAudioSample* o, uint t)  // Destructor
	{
		AudioSampleDisposeUnmanaged(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region ContainerStream
	/// <summary>
	/// Returns o without reading t, so the destination is left exactly as it was.
	/// </summary>
	unsafe internal static ContainerStream* AssignStream(ContainerStream* o, ContainerStream* t)  // Assignment
	{
		return o;
	}

	unsafe internal static void* DestroyStream(ContainerStream* o, uint t)  // Destructor
	{
		ContainerStreamDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region ContainerContext
	/// <summary>
	/// Like AssignStream, this only hands back o and copies nothing.
	/// </summary>
	unsafe internal static ContainerContext* AssignContext(ContainerContext* o, ContainerContext* t)  // Assignment
	{
		return o;
	}
	#endregion
	#region Container
	/// <summary>
	/// Copies only the 4-byte field at +4 and leaves bytes 0 to 3 of o untouched; the reader and
	/// writer copies build on this one.
	/// </summary>
	unsafe internal static Container* AssignContainer(Container* o, Container* t)  // Assignment
	{
		*(int*)((byte*)o + 4) = *(int*)((byte*)t + 4);
		return o;
	}

	unsafe internal static void* DestroyContainer(Container* o, uint t)  // Destructor
	{
		ContainerDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region ContainerReader
	unsafe internal static ContainerReader* AssignContainerReader(ContainerReader* o, ContainerReader* t)  // Assignment
	{
		// The Container part is copied first, then the reader's own 4-byte field at +8, which lies
		// just past the +4 field that AssignContainer handles.
		AssignContainer((Container*)o, (Container*)t);
		*(int*)((byte*)o + 8) = *(int*)((byte*)t + 8);
		return o;
	}

	unsafe internal static void* DestroyContainerReader(ContainerReader* o, uint t)  // Destructor
	{
		ContainerReaderDisposeUnmanaged(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region ContainerWriter
	unsafe internal static ContainerWriter* AssignContainerWriter(ContainerWriter* o, ContainerWriter* t)  // Assignment
	{
		// Same layout as the reader copy: the Container part first, then the 4 bytes at +8.
		AssignContainer((Container*)o, (Container*)t);
		*(int*)((byte*)o + 8) = *(int*)((byte*)t + 8);
		return o;
	}

	unsafe internal static void* DestroyContainerWriter(ContainerWriter* o, uint t)  // Destructor
	{
		ContainerWriterDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region Mpeg4AvcDecoderConfiguration
	/// <summary>
	/// Copies just the int at +4, with the same shape as AssignContainer.
	/// </summary>
	unsafe internal static Mpeg4AvcDecoderConfiguration* AssignMpeg4AvcDecoderConfiguration(Mpeg4AvcDecoderConfiguration* o, Mpeg4AvcDecoderConfiguration* t)  // Assignment
	{
		*(int*)((byte*)o + 4) = *(int*)((byte*)t + 4);
		return o;
	}

	unsafe internal static void* DestroyMpeg4AvcDecoderConfiguration(Mpeg4AvcDecoderConfiguration* o, uint t)  // Destructor
	{
		Mpeg4AvcDecoderConfigurationDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMpeg4ContainerReader
	/// <summary>
	/// Returns 0 for any o and never reads it.
	/// </summary>
	unsafe internal static int GetMpeg4ReaderDefault(CMpeg4ContainerReader* o)
	{
		return 0;
	}
	unsafe internal static CMpeg4ContainerReader* AssignMpeg4ContainerReader(CMpeg4ContainerReader* o, CMpeg4ContainerReader* t)  // Assignment
	{
		// CopyContainerReader copies the shared reader part first; the reader's own fields are
		// then copied int by int.
		CopyContainerReader((CContainerReader*)o, (CContainerReader*)t);
		int* destination = (int*)o;
		int* source = (int*)t;
		// Int slots 4 to 8 cover bytes 16 through 35.
		destination[4] = source[4];
		destination[5] = source[5];
		destination[6] = source[6];
		destination[7] = source[7];
		destination[8] = source[8];
		// Sixteen more ints, at indices 9 to 24, cover bytes 36 through 99. The whole copy
		// therefore ends just before offset 100, which the embedded teardown below steps over.
		for (int i = 0; i < 16; ++i)
		{
			destination[9 + i] = source[9 + i];
		}
		return o;
	}

	unsafe internal static void* DestroyEmbeddedMpeg4Reader(CMpeg4ContainerReader* o, uint t)  // Destructor
	{
		// Here o points 100 bytes into a larger CMpeg4ContainerReader, and subtracting 100 finds
		// that outer object's start. The outer start is what gets released, optionally deleted and
		// returned. For an o at 1100, outer is 1000.
		CMpeg4ContainerReader* outer = (CMpeg4ContainerReader*)((byte*)o - 100);
		ReleaseEmbeddedMpeg4Base(outer);
		if ((t & 1u) != 0u)
			delete(outer);
		return outer;
	}
	unsafe internal static void ReleaseEmbeddedMpeg4Base(CMpeg4ContainerReader* o)  // Destroy special member functions
	{
		// Adds the 100 back, so the close and release calls receive the same address the embedded
		// teardown was given, while delete works on the outer start.
		Mpeg4ContainerReaderClose((CMpeg4ContainerReader*)((byte*)o + 100));
		ObjectRelease((CObject*)((byte*)o + 100));
	}
	#endregion
	#region MkvVariable
	/// <summary>
	/// Compares the first 8 bytes of the variable, read as a signed long, with value; the
	/// not-equals method below is its exact negation.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool MkvVariableEquals(MkvVariable* o, long value)  // nequals
	{
		return *(long*)o == value;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool MkvVariableNotEquals(MkvVariable* o, long value)  // nnequals
	{
		return *(long*)o != value;
	}
	#endregion
	#region CMkvObject
	unsafe internal static void* DestroyMkvObject(CMkvObject* o, uint t)  // Destructor
	{
		MkvObjectDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvDark
	/// <summary>
	/// Each MKV record copy starts with its parent's copy, which ends at the object part. Each
	/// record then adds its own field at +120, which is 4 bytes here.
	/// </summary>
	unsafe internal static CMkvDark* AssignMkvDark(CMkvDark* o, CMkvDark* t)  // Assignment
	{
		AssignMkvObject((CMkvObject*)o, (CMkvObject*)t);
		*(int*)((byte*)o + 120) = *(int*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvDark(CMkvDark* o, uint t)  // Destructor
	{
		MkvDarkDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvVoid
	/// <summary>
	/// Unlike its siblings, this copies 8 bytes at +120 rather than 4.
	/// </summary>
	unsafe internal static CMkvVoid* AssignMkvVoid(CMkvVoid* o, CMkvVoid* t)  // Assignment
	{
		AssignMkvObject((CMkvObject*)o, (CMkvObject*)t);
		*(long*)((byte*)o + 120) = *(long*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvVoid(CMkvVoid* o, uint t)  // Destructor
	{
		MkvVoidDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvCrc32
	unsafe internal static CMkvCrc32* AssignMkvCrc32(CMkvCrc32* o, CMkvCrc32* t)  // Assignment
	{
		AssignMkvObject((CMkvObject*)o, (CMkvObject*)t);
		*(int*)((byte*)o + 120) = *(int*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvCrc32(CMkvCrc32* o, uint t)  // Destructor
	{
		MkvCrc32Dispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvElement
	unsafe internal static CMkvElement* AssignMkvElement(CMkvElement* o, CMkvElement* t)  // Assignment
	{
		AssignMkvObject((CMkvObject*)o, (CMkvObject*)t);
		*(int*)((byte*)o + 120) = *(int*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvElement(CMkvElement* o, uint t)  // Destructor
	{
		MkvElementDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvValue
	/// <summary>
	/// Adds no field of its own, so copying a value is the same as copying its object part; the
	/// number and string records build on it.
	/// </summary>
	unsafe internal static CMkvValue* AssignMkvValue(CMkvValue* o, CMkvValue* t)  // Assignment
	{
		AssignMkvObject((CMkvObject*)o, (CMkvObject*)t);
		return o;
	}

	unsafe internal static void* DestroyMkvValue(CMkvValue* o, uint t)  // Destructor
	{
		MkvValueDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvNumber
	unsafe internal static CMkvNumber* AssignMkvNumber(CMkvNumber* o, CMkvNumber* t)  // Assignment
	{
		// Copies the value part, then the 4 bytes at +120.
		AssignMkvValue((CMkvValue*)o, (CMkvValue*)t);
		*(int*)((byte*)o + 120) = *(int*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvNumber(CMkvNumber* o, uint t)  // Destructor
	{
		MkvNumberDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvUnsigned
	unsafe internal static CMkvUnsigned* AssignMkvUnsigned(CMkvUnsigned* o, CMkvUnsigned* t)  // Assignment
	{
		// Runs the whole chain of object, value and number through AssignMkvNumber, then copies
		// the 8-byte field at +128, which sits after the number's 4 bytes at +120.
		AssignMkvNumber((CMkvNumber*)o, (CMkvNumber*)t);
		*(long*)((byte*)o + 128) = *(long*)((byte*)t + 128);
		return o;
	}

	unsafe internal static void* DestroyMkvUnsigned(CMkvUnsigned* o, uint t)  // Destructor
	{
		MkvUnsignedDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvSigned
	unsafe internal static CMkvSigned* AssignMkvSigned(CMkvSigned* o, CMkvSigned* t)  // Assignment
	{
		// Same layout as the unsigned record: the number part first, then 8 bytes at +128.
		AssignMkvNumber((CMkvNumber*)o, (CMkvNumber*)t);
		*(long*)((byte*)o + 128) = *(long*)((byte*)t + 128);
		return o;
	}

	unsafe internal static void* DestroyMkvSigned(CMkvSigned* o, uint t)  // Destructor
	{
		MkvSignedDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvFloat
	unsafe internal static CMkvFloat* AssignMkvFloat(CMkvFloat* o, CMkvFloat* t)  // Assignment
	{
		AssignMkvNumber((CMkvNumber*)o, (CMkvNumber*)t);
		byte* destination = (byte*)o + 128;
		byte* source = (byte*)t + 128;
		// Copies the 8 bytes at +128 one byte at a time; the result matches the single 8-byte copy
		// used by the unsigned and signed records.
		for (int i = 0; i < 8; ++i)
		{
			destination[i] = source[i];
		}
		return o;
	}

	unsafe internal static void* DestroyMkvFloat(CMkvFloat* o, uint t)  // Destructor
	{
		MkvFloatDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvString
	unsafe internal static CMkvString* AssignMkvString(CMkvString* o, CMkvString* t)  // Assignment
	{
		// The string adds its own 4 bytes at +120 on top of the value part.
		AssignMkvValue((CMkvValue*)o, (CMkvValue*)t);
		*(int*)((byte*)o + 120) = *(int*)((byte*)t + 120);
		return o;
	}

	unsafe internal static void* DestroyMkvString(CMkvString* o, uint t)  // Destructor
	{
		MkvStringDispose(o);
		if ((t & 1u) != 0u)
			delete(o);
		return o;
	}
	#endregion
	#region CMkvContainerWriter
	unsafe internal static void* DestroyEmbeddedMkvContainerWriter(CMkvContainerWriter* o, uint t)  // Destructor
	{
		// Same scheme as the embedded reader teardown above, with an offset of 672. An o at 1672
		// gives an outer of 1000, and the release call adds 672 back before disposing.
		CMkvContainerWriter* outer = (CMkvContainerWriter*)((byte*)o - 672);
		ReleaseEmbeddedMkvContainerWriterBase(outer);
		if ((t & 1u) != 0u)
			delete(outer);
		return outer;
	}
	unsafe internal static void ReleaseEmbeddedMkvContainerWriterBase(CMkvContainerWriter* o)  // Destroy special member functions
	{
		MkvContainerWriterDispose((CMkvContainerWriter*)((byte*)o + 672));
		ObjectRelease((CObject*)((byte*)o + 672));
	}
	#endregion
	#region CContainerExternalStream
	unsafe internal static void ReleaseExternalStream(CContainerExternalStream* o)  // Destroy special member functions
	{
		// Only disposes the stream through its CStream view; nothing is freed here.
		StreamDispose((CStream*)o);
	}
	#endregion
	#region CContainerExternalContext
	unsafe internal static void DestroyExternalContext(CContainerExternalContext* o)  // Destroy special member functions
	{
		// Both calls act on the part that starts 8 bytes into o: first ReleaseExternalContextBase,
		// then ObjectRelease.
		ReleaseExternalContextBase((CContainerExternalContext*)((byte*)o + 8));
		ObjectRelease((CObject*)((byte*)o + 8));
	}
	unsafe internal static void ReleaseExternalContextBase(CContainerExternalContext* o)  // Destroy special member functions
	{
		// Only forwards to NoOpContextCleanup, with the same pointer viewed as a context.
		NoOpContextCleanup((CContainerContext*)o);
	}
	#endregion
	#region ByteArrayHolder
	unsafe internal static CByteArray* GetByteArray(ByteArrayHolder* o)  // get
	{
		// Reads the 4-byte value at +4 and turns it into a pointer. Unlike the tape event name
		// getter, it adds no reference.
		return (CByteArray*)(*(int*)((byte*)o + 4));
	}
	#endregion
	#region CPipelineEngine
	/// <summary>
	/// The flag lives in one byte at +4200. The getter below reads any non-zero byte as true, not
	/// just 1.
	/// </summary>
	unsafe internal static void SetIgnoreDiscontinuities(CPipelineEngine* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 4200) = value;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetIgnoreDiscontinuities(CPipelineEngine* o)  // get
	{
		return *((byte*)o + 4200) != 0;
	}
	#endregion
	#region CPipelineHttp
	unsafe internal static int SetHttpPort(CPipelineHttp* o, ushort port)  // set
	{
		// Because && binds tighter than ||, ports 0 and 1 pass, 2 to 1023 are rejected, 1024 to
		// 49151 pass and anything above is rejected. For example, 80 returns
		// ARGUMENT_OUT_OF_RANGE, 8080 is stored, and 0 is stored.
		if (port > 1 && port < 1024 || port > 49151)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		*(ushort*)((byte*)o + 16) = port;
		// A return of 0 means the port was stored; a rejected port leaves the old value at +16
		// unchanged.
		return 0;
	}
	#endregion
	#region CPipelineTrigger
	/// <summary>
	/// Returns 0 for every time value, without reading o or time.
	/// </summary>
	unsafe internal static int ValidateTriggerTime(CPipelineTrigger* o, CTimeCode time)
	{
		return 0;
	}
	#endregion
	#region CPipelineTriggerEngine
	unsafe internal static int GetTriggerCount(CPipelineTriggerEngine* o)
	{
		// Reads the count at +4248 directly, without the lock call that GetTriggerAt and
		// ClearTriggers make.
		return *(int*)((byte*)o + 4248);
	}
	unsafe internal static CPipelineTrigger* GetTriggerAt(CPipelineTriggerEngine* o, int index)
	{
		// An index below 0, or one not less than the count, returns null before any lock call.
		// With 3 triggers, indexes 0 to 2 go on and 3 returns null.
		if (index < 0 || index >= *(int*)((byte*)o + 4248))
			return null;

		CPipelineTrigger* trigger = null;
		// The slot is read only when the lock call is non-negative. A trigger returned this way
		// carries an added reference that the caller owns.
		if (ObjectLock((CObject*)o) >= 0)
		{
			// Slots are 4-byte values starting at +4252, so index 2 reads +4260. An empty slot
			// holds 0 and yields null.
			trigger = (CPipelineTrigger*)(*(int*)((byte*)o + 4252 + index * 4));
			if (trigger != null)
				ObjectAddRef((CObject*)trigger);
		}
		// This runs on every path after the lock call, whether or not a trigger was read.
		ObjectUnlock((CObject*)o);
		return trigger;
	}
	unsafe internal static int ClearTriggers(CPipelineTriggerEngine* o)
	{
		// The lock call's code is returned, so a negative result means no slot was touched.
		int code = ObjectLock((CObject*)o);
		if (code >= 0)
		{
			int* triggers = (int*)((byte*)o + 4252);
			// Only the first count slots are visited: each non-zero one is destroyed and zeroed,
			// then the count is reset. With a count of 3 and slots holding a, 0 and b, a and b are
			// destroyed and all three slots end at 0.
			for (int i = 0; i < *(int*)((byte*)o + 4248); ++i)
			{
				if (triggers[i] != 0)
				{
					ObjectDestroy((CObject*)triggers[i]);
					triggers[i] = 0;
				}
			}
			*(int*)((byte*)o + 4248) = 0;
		}
		// Unlock follows on both paths, including when the lock call returned a negative code.
		ObjectUnlock((CObject*)o);
		return code;
	}
	#endregion
	#region CPipelineLogDeviceTapeEvent
	unsafe internal static CString* GetTapeEventName(CPipelineLogDeviceTapeEvent* o)  // get
	{
		// The name pointer is stored as 4 bytes at +20. A non-null name gets an added reference
		// before it is returned, and the caller then owns that reference.
		CString* name = (CString*)(*(int*)((byte*)o + 20));
		if (name != null)
			ObjectAddRef((CObject*)name);
		return name;
	}
	unsafe internal static void SetTapeEventName(CPipelineLogDeviceTapeEvent* o, CString* name)  // set
	{
		int* slot = (int*)((byte*)o + 20);
		// The old name is dropped through ObjectDestroy and its slot cleared before the new name
		// gets its reference and is stored. Passing null leaves the slot at 0.
		if (*slot != 0)
		{
			ObjectDestroy((CObject*)(*slot));
			*slot = 0;
		}
		if (name != null)
			ObjectAddRef((CObject*)name);
		*slot = (int)name;
	}
	/// <summary>
	/// Accepted and rejected are separate bytes at +24 and +25 and are set independently, so both
	/// or neither may be true at once.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetTapeEventAccepted(CPipelineLogDeviceTapeEvent* o)  // get
	{
		return *((byte*)o + 24) != 0;
	}
	unsafe internal static void SetTapeEventAccepted(CPipelineLogDeviceTapeEvent* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 24) = value;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetTapeEventRejected(CPipelineLogDeviceTapeEvent* o)  // get
	{
		return *((byte*)o + 25) != 0;
	}
	unsafe internal static void SetTapeEventRejected(CPipelineLogDeviceTapeEvent* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 25) = value;
	}
	#endregion
	#region CPipelineDeviceManualEvent
	/// <summary>
	/// One byte at +20 of the manual event, read as true when non-zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetManualEventFlag(CPipelineDeviceManualEvent* o)  // get
	{
		return *((byte*)o + 20) != 0;
	}
	unsafe internal static void SetManualEventFlag(CPipelineDeviceManualEvent* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 20) = value;
	}
	#endregion
	#region CPipelineLogDevice
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool IsLogDeviceReady(CPipelineLogDevice* o)  // get
	{
		// For a log device, only the Recording state counts as ready; the print device check below
		// also accepts Cued and Playing.
		return PipelineDeviceGetState((CPipelineDevice*)o) == CPipelineDevice.State.Recording;
	}
	unsafe internal static int GetLogDevicePostroll(CPipelineLogDevice* o)  // get
	{
		// Returns the stored postroll as it is; values written through SetLogDevicePostroll are
		// already within 1 to 30.
		return *(int*)((byte*)o + 108);
	}
	unsafe internal static void SetLogDevicePostroll(CPipelineLogDevice* o, int value)  // set
	{
		// The postroll is clamped to the range 1 to 30: 0 becomes 1 and 45 becomes 30.
		if (value < 1)
			value = 1;
		if (value > 30)
			value = 30;
		*(int*)((byte*)o + 108) = value;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetLogDeviceAutomaticEject(CPipelineLogDevice* o)  // get
	{
		// The automatic eject flag is one byte at +116.
		return *((byte*)o + 116) != 0;
	}
	unsafe internal static void SetLogDeviceAutomaticEject(CPipelineLogDevice* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 116) = value;
	}
	#endregion
	#region CPipelineLogEngine
	unsafe internal static int GetLogEnginePreroll(CPipelineLogEngine* o)  // get
	{
		// Each log engine accessor reads the device pointer at +4248 and forwards to that device.
		// Preroll goes through the device's state value calls, while postroll and automatic eject
		// use the log device accessors above. As a result, an engine postroll of 45 is stored as
		// 30.
		return PipelineDeviceGetStateValue((CPipelineDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetLogEnginePreroll(CPipelineLogEngine* o, int value)  // set
	{
		PipelineDeviceSetStateValue((CPipelineDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	unsafe internal static int GetLogEnginePostroll(CPipelineLogEngine* o)  // get
	{
		return GetLogDevicePostroll((CPipelineLogDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetLogEnginePostroll(CPipelineLogEngine* o, int value)  // set
	{
		SetLogDevicePostroll((CPipelineLogDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetLogEngineAutomaticEject(CPipelineLogEngine* o)  // get
	{
		return GetLogDeviceAutomaticEject((CPipelineLogDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetLogEngineAutomaticEject(CPipelineLogEngine* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		SetLogDeviceAutomaticEject((CPipelineLogDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	#endregion
	#region CPipelinePrintDevice
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool IsPrintDeviceReady(CPipelinePrintDevice* o)  // get
	{
		// The state is read once and compared up to three times, so a single reading decides the
		// answer.
		CPipelineDevice.State state = PipelineDeviceGetState((CPipelineDevice*)o);
		return state == CPipelineDevice.State.Cued
			|| state == CPipelineDevice.State.Playing
			|| state == CPipelineDevice.State.Recording;
	}
	unsafe internal static CPipelineDeviceMessage.EditMode GetPrintEditMode(CPipelinePrintDevice* o)  // get
	{
		// Edit mode at +1144 and edit flags at +1148 are stored as plain ints and cast to and from
		// their enum types; the setters check no values.
		return (CPipelineDeviceMessage.EditMode)(*(int*)((byte*)o + 1144));
	}
	unsafe internal static void SetPrintEditMode(CPipelinePrintDevice* o, CPipelineDeviceMessage.EditMode value)  // set
	{
		*(int*)((byte*)o + 1144) = (int)value;
	}
	unsafe internal static CPipelineDeviceMessage.EditFlags GetPrintEditFlags(CPipelinePrintDevice* o)  // get
	{
		return (CPipelineDeviceMessage.EditFlags)(*(int*)((byte*)o + 1148));
	}
	unsafe internal static void SetPrintEditFlags(CPipelinePrintDevice* o, CPipelineDeviceMessage.EditFlags value)  // set
	{
		*(int*)((byte*)o + 1148) = (int)value;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetPrintDevicePreview(CPipelinePrintDevice* o)  // get
	{
		// The preview flag is one byte at +1152.
		return *((byte*)o + 1152) != 0;
	}
	unsafe internal static void SetPrintDevicePreview(CPipelinePrintDevice* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		*(bool*)((byte*)o + 1152) = value;
	}
	#endregion
	#region CPipelinePrintEngine
	unsafe internal static int GetPrintEnginePreroll(CPipelinePrintEngine* o)  // get
	{
		// Like the log engine, the print engine keeps its device pointer at +4248. The edit mode
		// and flags getters below return the enum values as int.
		return PipelineDeviceGetStateValue((CPipelineDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetPrintEnginePreroll(CPipelinePrintEngine* o, int value)  // set
	{
		PipelineDeviceSetStateValue((CPipelineDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	unsafe internal static int GetPrintEngineEditMode(CPipelinePrintEngine* o)  // get
	{
		return (int)GetPrintEditMode((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetPrintEngineEditMode(CPipelinePrintEngine* o, CPipelineDeviceMessage.EditMode value)  // set
	{
		SetPrintEditMode((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	unsafe internal static int GetPrintEngineEditFlags(CPipelinePrintEngine* o)  // get
	{
		return (int)GetPrintEditFlags((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetPrintEngineEditFlags(CPipelinePrintEngine* o, CPipelineDeviceMessage.EditFlags value)  // set
	{
		SetPrintEditFlags((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool GetPrintEnginePreview(CPipelinePrintEngine* o)  // get
	{
		return GetPrintDevicePreview((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)));
	}
	unsafe internal static void SetPrintEnginePreview(CPipelinePrintEngine* o, [MarshalAs(UnmanagedType.U1)] bool value)  // set
	{
		SetPrintDevicePreview((CPipelinePrintDevice*)(*(int*)((byte*)o + 4248)), value);
	}
	#endregion
	unsafe internal static uint GetControlledPlayoutCount(CPipelineControlledPlayoutEngine* o)
	{
		// Reads the 4-byte value at +4248 and reinterprets it as unsigned, so a stored -1 comes
		// back as 4294967295.
		return (uint)(*(int*)((byte*)o + 4248));
	}
	#region CPipelineQuickTimePresentation
	unsafe internal static int SetQuickTimeFormat(CPipelineQuickTimePresentation* o, uint format)  // set
	{
		// Only the listed values are stored at +28. Any other value returns ARGUMENT_OUT_OF_RANGE
		// and leaves the stored format as it was.
		switch (format)
		{
			// Thirty-three formats fall through to the single store; each is matched by the
			// numeric value of its MediaVideo member cast to uint.
			case (uint)MediaVideo.YUV422:
			case (uint)MediaVideo.AVCIntra:
			case (uint)MediaVideo.ProResHQ:
			case (uint)MediaVideo.ProResSQ:
			case (uint)MediaVideo.ProResProxy:
			case (uint)MediaVideo.ProResLT:
			case (uint)MediaVideo.DNxHD10HQ:
			case (uint)MediaVideo.DNxHD8HQ:
			case (uint)MediaVideo.DNxHD8LQ:
			case (uint)MediaVideo.DNxHD8SQ:
			case (uint)MediaVideo.DVCPro50NTSC:
			case (uint)MediaVideo.DVCPro50PAL:
			case (uint)MediaVideo.DVS25NTSC:
			case (uint)MediaVideo.DVC25PAL:
			case (uint)MediaVideo.DVCProHD1080p25:
			case (uint)MediaVideo.DVCProHD1080p30:
			case (uint)MediaVideo.DVCProHD1080i50:
			case (uint)MediaVideo.DVCProHD1080i60:
			case (uint)MediaVideo.DVCProHD720p60:
			case (uint)MediaVideo.DVCProHD720p50:
			case (uint)MediaVideo.DVC25ProNTSC:
			case (uint)MediaVideo.DVC25ProPAL:
			case (uint)MediaVideo.MJPEGA:
			case (uint)MediaVideo.MPEG2IFrame:
			case (uint)MediaVideo.IMX30NTSC:
			case (uint)MediaVideo.IMX30PAL:
			case (uint)MediaVideo.IMX40NTSC:
			case (uint)MediaVideo.IMX40PAL:
			case (uint)MediaVideo.IMX50NTSC:
			case (uint)MediaVideo.IMX50PAL:
			case (uint)MediaVideo.YUV10b422:
			case (uint)MediaVideo.XDCAM4221080i60:
			case (uint)MediaVideo.XDCAM4221080i50:
				*(int*)((byte*)o + 28) = (int)format;
				return 0;
			default:
				return (int)Result.ARGUMENT_OUT_OF_RANGE;
		}
	}
	unsafe internal static int SetQuickTimeFrameRate(CPipelineQuickTimePresentation* o, double value)  // set
	{
		// The frame rate is an 8-byte double at +40.
		double* frameRate = (double*)((byte*)o + 40);
		double previous = *frameRate;
		*frameRate = value;
		// The new rate is written before it is checked, so a rejected rate restores the previous
		// value and the field never keeps a bad one. Matching uses exact double equality: 29.97
		// passes, but 29.970001 or 23.98 returns ARGUMENT_OUT_OF_RANGE.
		if (*frameRate == 23.976 || *frameRate == 24d || *frameRate == 25d || *frameRate == 29.97
			|| *frameRate == 30d || *frameRate == 50d || *frameRate == 59.94 || *frameRate == 60d)
			return 0;

		*frameRate = previous;
		return (int)Result.ARGUMENT_OUT_OF_RANGE;
	}
	#endregion
	unsafe internal static void InvokeStateChanged(void* context, CPipelineEngine.State state)
	{
		// context holds a native function pointer, which is turned into a StateChangedHandler
		// delegate on every call. The native state is then cast to the managed state enum by its
		// numeric value.
		PipelineEngine.StateChangedHandler handler = (PipelineEngine.StateChangedHandler)Marshal.GetDelegateForFunctionPointer(new IntPtr(context), typeof(PipelineEngine.StateChangedHandler));
		handler((PipelineEngine.State)state);
	}
	unsafe internal static void InvokeSessionEvent(void* context, CEvent* @event)
	{
		// Same lookup as InvokeStateChanged, except that the native event first goes through
		// PipelineEngine.CreateEngineEvent and the handler receives what that call returns.
		PipelineEngine.SessionEventHandler handler = (PipelineEngine.SessionEventHandler)Marshal.GetDelegateForFunctionPointer(new IntPtr(context), typeof(PipelineEngine.SessionEventHandler));
		handler(PipelineEngine.CreateEngineEvent(@event));
	}
}
