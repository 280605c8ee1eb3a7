using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Obratia.Dib;
using Result = Obratia.Managed.Result;

/// <summary>
/// The native heap and the object model. The module keeps pointers in 4-byte fields, so every
/// record comes from one region reserved below 2 GiB.
/// </summary>
internal unsafe partial class Module1
{
	private const ulong HeapSize = 256UL << 20;
	private static readonly object HeapLock = new object();
	private static byte* heapBase;
	private static ulong heapUsed;
	private static readonly Dictionary<uint, Stack<IntPtr>> FreeBlocks = new Dictionary<uint, Stack<IntPtr>>();

	/// <summary>
	/// The number of live records.
	/// </summary>
	internal static int LiveRecords;

	/// <summary>
	/// Managed state that belongs to a record (a device session, a deck), by the record's address.
	/// </summary>
	internal static readonly ConcurrentDictionary<int, object> Attached = new ConcurrentDictionary<int, object>();

	/// <summary>
	/// Ends the device session a record (engine or client) has open; BAD_ORDER_ERROR without one.
	/// </summary>
	internal static int SessionClose(int record)
	{
		object device;
		if (!Attached.TryRemove(record, out device))
			return (int)Result.BAD_ORDER_ERROR;
		((Obratia.Stubs.CaptureDevice)device).Close();
		return 0;
	}

	[DllImport("libc", SetLastError = true)]
	private static extern IntPtr mmap(IntPtr address, UIntPtr length, int protection, int flags, int descriptor, IntPtr offset);

	[DllImport("libc")]
	private static extern int munmap(IntPtr address, UIntPtr length);

	private static byte* ReserveLowRegion()
	{
		const int ReadWrite = 3, Private = 0x02, Anonymous = 0x20, FixedNoReplace = 0x100000;
		for (ulong hint = 0x10000000UL; hint + HeapSize <= 0x80000000UL; hint += 0x10000000UL)
		{
			IntPtr region = mmap((IntPtr)(long)hint, (UIntPtr)HeapSize, ReadWrite, Private | Anonymous | FixedNoReplace, -1, IntPtr.Zero);
			if (region == (IntPtr)(-1))
				continue;
			if ((ulong)(long)region + HeapSize <= 0x80000000UL)
				return (byte*)region;
			munmap(region, (UIntPtr)HeapSize);
		}
		throw new OutOfMemoryException("The native heap could not reserve its region below 2 GiB.");
	}

	/// <summary>
	/// Zeroed memory from the low region, in 16-byte steps with the block size kept before it.
	/// </summary>
	internal static void* @new(uint size)
	{
		uint block = (size + 16u + 15u) & ~15u;
		byte* memory;
		lock (HeapLock)
		{
			Stack<IntPtr> free;
			if (FreeBlocks.TryGetValue(block, out free) && free.Count > 0)
				memory = (byte*)free.Pop();
			else
			{
				if (heapBase == null)
					heapBase = ReserveLowRegion();
				if (heapUsed + block > HeapSize)
					throw new OutOfMemoryException("The native heap is full.");
				memory = heapBase + heapUsed;
				heapUsed += block;
			}
		}
		new Span<byte>(memory, (int)block).Clear();
		*(uint*)memory = block;
		return memory + 16;
	}

	internal static void delete(void* memory)
	{
		if (memory == null)
			return;
		byte* start = (byte*)memory - 16;
		uint block = *(uint*)start;
		lock (HeapLock)
		{
			Stack<IntPtr> free;
			if (!FreeBlocks.TryGetValue(block, out free))
				FreeBlocks[block] = free = new Stack<IntPtr>();
			free.Push((IntPtr)start);
		}
	}

	/// <summary>
	/// A new record of the class, holding one reference for its creator.
	/// </summary>
	internal static T* ObjectCreate<T>(ClassId id) where T : unmanaged
	{
		CObject* o = (CObject*)@new((uint)sizeof(T));
		o->Id = id;
		o->References = 1;
		Interlocked.Increment(ref LiveRecords);
		return (T*)o;
	}

	internal static uint ObjectGetId(CObject* o)
	{
		return (uint)o->Id;
	}

	internal static int ObjectAddRef(CObject* o)
	{
		return Interlocked.Increment(ref o->References);
	}

	/// <summary>
	/// Drops one reference; the last one cleans the record up and frees it.
	/// </summary>
	internal static int ObjectDestroy(CObject* o)
	{
		int left = Interlocked.Decrement(ref o->References);
		if (left == 0)
		{
			ObjectRelease(o);
			delete(o);
			Interlocked.Decrement(ref LiveRecords);
		}
		return left;
	}

	/// <summary>
	/// Takes the record's lock (re-entrant for the thread that holds it); 0 once held.
	/// </summary>
	internal static int ObjectLock(CObject* o)
	{
		int self = Environment.CurrentManagedThreadId;
		if (Volatile.Read(ref o->LockOwner) != self)
		{
			SpinWait wait = new SpinWait();
			while (Interlocked.CompareExchange(ref o->LockOwner, self, 0) != 0)
				wait.SpinOnce();
		}
		o->LockDepth++;
		return 0;
	}

	/// <summary>
	/// Gives back the lock that ObjectLock took.
	/// </summary>
	internal static int ObjectUnlock(CObject* o)
	{
		if (--o->LockDepth == 0)
			Volatile.Write(ref o->LockOwner, 0);
		return 0;
	}

	internal static void* ObjectQueryInterface(CObject* o, uint id, bool addReference)
	{
		return null;
	}

	private static void ReleaseSlot(int* slot)
	{
		if (*slot != 0)
			ObjectDestroy((CObject*)*slot);
		*slot = 0;
	}

	private static void HoldSlot(int* slot, CObject* value)
	{
		if (value != null)
			ObjectAddRef(value);
		ReleaseSlot(slot);
		*slot = (int)value;
	}

	/// <summary>
	/// Cleans up what a record holds, by its class; the memory itself stays.
	/// </summary>
	internal static void ObjectRelease(CObject* o)
	{
		switch (o->Id)
		{
			case ClassId.CString:
				StringDispose((CString*)o);
				break;
			case ClassId.CPipelineClipEvent:
			case ClassId.CPipelineWriterEvent:
				ReleaseSlot(&((CPipelineClipEvent*)o)->Clip);
				break;
			case ClassId.CPipelineLogDeviceTapeEvent:
				SetTapeEventName((CPipelineLogDeviceTapeEvent*)o, null);
				break;
			case ClassId.CPipelinePresentation:
			case ClassId.CPipelineQuickTimePresentation:
				ReleaseSlot(&((CPipelinePresentation*)o)->Host);
				break;
			case ClassId.CPipelineTriggerEngine:
			case ClassId.CPipelineLogEngine:
			case ClassId.CPipelineScheduleEngine:
			case ClassId.CPipelinePrintEngine:
			case ClassId.CPipelineControlledPlayoutEngine:
			case ClassId.CPipelineNullEngine:
				EngineDispose((CPipelineEngine*)o);
				break;
			case ClassId.CPipelineManualTrigger:
			case ClassId.CPipelineBreakTrigger:
				TriggerDispose((CPipelineTrigger*)o);
				break;
			case ClassId.CPipelineClip:
				ClipDispose((CPipelineClip*)o);
				break;
			case ClassId.CPipelineMetadata:
				for (int i = 0; i < 12; i++)
					ReleaseSlot(&((CPipelineMetadata*)o)->Fields[i]);
				break;
			case ClassId.CRtpVideoFrame:
			case ClassId.CPipelinePcmAudioFrame:
			case ClassId.CPipelineAtomFrame:
			case ClassId.CPipelineSonyFrame:
				FrameDispose((CRtpFrame*)o);
				break;
			case ClassId.CAtom:
			case ClassId.CDefaultAtom:
				delete((void*)((CAtom*)o)->Data);
				ReleaseSlot(&((CAtom*)o)->Next);
				break;
			case ClassId.CWebCamClient:
				WebCamClientDispose((CWebCamClient*)o);
				break;
			case ClassId.CPipelineFrameClient:
				PipelineClientDispose((_Pipeline*)o);
				break;
		}
	}
}
