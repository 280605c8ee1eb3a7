/*
 * Runs the start-up and shutdown of a module that mixes native and managed code, and supplies
 * small helpers for the Dib types. Flags and progress states record how far native and app-domain
 * start-up have gone. LoadNativeModule takes an unload reference before initializing, and
 * OnAppDomainUnload or ReleaseUnloadReference give it back, finalizing the native module when the
 * count reaches zero. A GC handle kept in the first four bytes of a LanguageSupport block holds
 * the current failure message, which LoadNativeModule passes to ReportFailure when an exception
 * escapes. A separate reference-counted lock object must exist before the _initatexit methods
 * allocate their exit lists, and the remaining methods copy fields at fixed byte offsets, reverse
 * byte order, or run a type's cleanup and optionally free its memory.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting;
using System.Threading;
using System.Reflection;
using System.Security.Permissions;
using System.Security;
using System.Resources;

internal partial class Module1 {
  // Methods
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasDllMainReason() {
    // uint.MaxValue means no reason was recorded; any other value counts as present, including 0
    // and 1.
    return __native_dllmain_reason != uint.MaxValue;
  }

  /// <summary>
  /// In these checks process attach is reason 1 and process detach is reason 0, so the
  /// uint.MaxValue sentinel matches neither.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsDllMainProcessAttach() {
    return __native_dllmain_reason == 1u;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsDllMainProcessDetach() {
    return __native_dllmain_reason == 0u;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasVcclritReason() {
    // The vcclrit reason uses the same uint.MaxValue sentinel for "not set".
    return __native_vcclrit_reason != uint.MaxValue;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasAnyNativeReason() {
    // Returns true when no DllMain reason is recorded, when any vcclrit reason is set, or when the
    // DllMain reason is neither attach nor detach. For example, with no vcclrit reason set, a
    // DllMain reason of 2 gives true while 1 gives false.
    if (__native_dllmain_reason == uint.MaxValue) {
      return true;
    }

    if (__native_vcclrit_reason != uint.MaxValue) {
      return true;
    }

    return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
  }

  /// <summary>
  /// The cookie is not read, and the method always reports 0.
  /// </summary>
  unsafe internal static int KeepAliveCallback(void* cookie) {
    GC.KeepAlive(int.MaxValue);
    return 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsStartupNeeded() {
    // Either branch is enough. Native start-up also requires the start-up state to still be
    // __uninitialized, so a native state that has started or is half-started reports false.
    if (CanInitializeAppDomain() && !AppDomainInitialized) {
      return true;
    }

    return CanInitializeNative() && !NativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsStartupComplete() {
    return StartupComplete;
  }

  internal static void ClearAppExitFlag() {
    // With AppExitFlag at 0, OnAppDomainUnload skips all of its work.
    AppExitFlag = 0;
  }

  internal static void ClearExitCallbackGuard() {
    // Setting ExitCallbackGuard back to 0 re-arms the one-shot guard in OnAppDomainUnload.
    ExitCallbackGuard = 0;
  }

  internal static void ClearUnloadFlag() {
    UnloadFlag = false;
  }

  /// <summary>
  /// Each Reset method returns one progress field to NotStarted, so that stage will be treated as
  /// not yet begun.
  /// </summary>
  internal static void ResetAppDomainProgress() {
    AppDomainProgressState = CrtImplementationDetails.Progress.State.NotStarted;
  }

  internal static void ResetModuleProgress() {
    ModuleProgressState = CrtImplementationDetails.Progress.State.NotStarted;
  }

  internal static void ResetThreadProgress() {
    ThreadProgressState = CrtImplementationDetails.Progress.State.NotStarted;
  }

  internal static void ResetInitProgress() {
    InitProgressState = CrtImplementationDetails.Progress.State.NotStarted;
  }

  unsafe internal static void FailOnDefaultAppDomainInit(CrtImplementationDetails.LanguageSupport* languageSupport) {
    // The message is written before the call, so if InitializeDefaultAppDomain throws, the handle
    // slot already holds text naming this stage for GetGcHandleTarget to return.
    SetGcHandleTarget((GcHandleSlot*) languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    InitializeDefaultAppDomain();
  }

  [DebuggerStepThrough]
  unsafe internal static void FailOnUnloadRegistration(CrtImplementationDetails.LanguageSupport* languageSupport) {
    // Stores this stage's message first, then registers OnAppDomainUnload so that unload events
    // reach the guarded exit callback there.
    SetGcHandleTarget((GcHandleSlot*) languageSupport, "The C++ module failed to load during registration for the unload events.\n");
    RegisterHandler(new EventHandler(OnAppDomainUnload));
  }

  internal static void RunAppExitCallback() {
    _app_exit_callback();
  }

  unsafe internal static int OnProcessExit(void* cookie) {
    // The exit callback runs before any flag is cleared. The start-up state is reset to
    // __uninitialized only after _cexit, which lets IsStartupNeeded report native start-up
    // as needed again.
    _exit_callback();
    AppDomainInitialized = false;
    // _cexit runs only while NativeExitPending is set, and the flag is cleared together with it,
    // so a later call skips _cexit.
    if (NativeExitPending) {
      _cexit();
      __native_startup_state = __enative_startup_state.__uninitialized;
      NativeExitPending = false;
    }

    NativeInitialized = false;
    return 0;
  }

  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [PrePrepareMethod]
  internal static void OnAppDomainUnload(object source, EventArgs arguments) {
    // Runs only while AppExitFlag is nonzero. The exchange lets only the first caller through until
    // ExitCallbackGuard is reset to 0, so repeated unload events run the exit callback once.
    if (AppExitFlag != 0 && Interlocked.Exchange(ref ExitCallbackGuard, 1) == 0) {
      // The count drops before the callback runs, so only the holder that brings it to exactly 0
      // finalizes the native module. With two loads, the first decrement goes from 2 to 1 and does
      // not finalize, while the next one reaches 0 and does.
      bool lastReference = Interlocked.Decrement(ref UnloadReferenceCount) == 0;
      _app_exit_callback();
      if (lastReference) {
        FinalizeNativeModule();
      }
    }
  }

  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  unsafe internal static void ReleaseUnloadReference(CrtImplementationDetails.LanguageSupport* languageSupport, Exception innerException) {
    // Undoes the reference that LoadNativeModule took when initialization failed. An exception
    // thrown by the callback or by finalization is chained onto the original failure instead of
    // escaping, and the parameterless catch handles thrown objects that are not Exception by
    // passing null.
    try {
      bool lastReference = Interlocked.Decrement(ref UnloadReferenceCount) == 0;
      RunAppExitCallback();
      if (lastReference) {
        FinalizeNativeModule();
      }
    }
    catch (Exception exception) {
      ChainException(innerException, exception);
    }
    catch {
      ChainException(innerException, null);
    }
  }

  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  unsafe internal static void LoadNativeModule(CrtImplementationDetails.LanguageSupport* languageSupport) {
    bool referenceTaken = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try {
      SetGcHandleTarget((GcHandleSlot*) languageSupport, "The C++ module failed to load.\n");
      RuntimeHelpers.PrepareConstrainedRegions();
      // The increment and the flag assignment sit in the finally block of a constrained region, so
      // they happen together and are not split by an asynchronous abort. The catch blocks then
      // release the reference only when it was really taken.
      try {
      }
      finally {
        Interlocked.Increment(ref UnloadReferenceCount);
        referenceTaken = true;
      }

      // Whatever message the slot holds when an exception escapes is the one reported, so a later
      // stage that stores its own message replaces the generic one set above.
      InitializeNativeModule(languageSupport);
    }
    catch (Exception exception) {
      // The reference is released before the report, so the unload count is already back to its
      // earlier value even if ReportFailure itself throws.
      if (referenceTaken) {
        ReleaseUnloadReference(languageSupport, exception);
      }

      ReportFailure(GetGcHandleTarget((GcHandleSlot*) languageSupport), exception);
    }
    catch {
      if (referenceTaken) {
        ReleaseUnloadReference(languageSupport, null);
      }

      ReportFailure(GetGcHandleTarget((GcHandleSlot*) languageSupport), null);
    }
  }

  /// <summary>
  /// Allocates the handle in the block's first four bytes and returns the same pointer.
  /// FreeNativeHandle must run later to release the handle.
  /// </summary>
  unsafe internal static CrtImplementationDetails.LanguageSupport* CreateNativeHandle(CrtImplementationDetails.LanguageSupport* languageSupport) {
    AllocateGcHandle((GcHandleSlot*) languageSupport);
    return languageSupport;
  }

  unsafe internal static void FreeNativeHandle(CrtImplementationDetails.LanguageSupport* languageSupport) {
    FreeGcHandle((GcHandleSlot*) languageSupport);
  }

  [DebuggerStepThrough]
  unsafe internal static GcHandleSlot* AllocateGcHandle(GcHandleSlot* slot) {
    // The handle starts with a null target, which SetGcHandleTarget fills later. Its value is kept
    // as an int in the slot's first four bytes, where the other handle methods read it back.
    IntPtr handle = (IntPtr) GCHandle.Alloc(null);
    *(int*) slot = (int) handle;
    return slot;
  }

  [DebuggerStepThrough]
  unsafe internal static void FreeGcHandle(GcHandleSlot* slot) {
    // Frees the handle and then writes 0 into the slot, so the slot no longer holds the freed
    // handle's value.
    GCHandle handle = (GCHandle) new IntPtr(*(int*) slot);
    handle.Free();
    *(int*) slot = 0;
  }

  [DebuggerStepThrough]
  unsafe internal static GcHandleSlot* SetGcHandleTarget(GcHandleSlot* slot, string message) {
    // Only the handle's target changes; the slot keeps the same handle value.
    GCHandle handle = (GCHandle) new IntPtr(*(int*) slot);
    handle.Target = message;
    return slot;
  }

  unsafe internal static string GetGcHandleTarget(GcHandleSlot* slot) {
    GCHandle handle = (GCHandle) new IntPtr(*(int*) slot);
    // The cast throws InvalidCastException if the target is not a string, and a null target gives
    // null.
    return (string) handle.Target;
  }

  [DebuggerStepThrough]
  unsafe internal static ValueType GetStorageLockHandle() {
    // A null StorageLockHandle gives null. Otherwise the pointer is turned back into a GCHandle,
    // which is returned boxed as a ValueType.
    if (StorageLockHandle != null) {
      return GCHandle.FromIntPtr(new IntPtr(StorageLockHandle));
    }

    return null;
  }

  [DebuggerStepThrough]
  unsafe internal static void SetStoredValue(object value) {
    // StorageLockHandle is cleared before StoreValue runs, so GetStorageLockHandle returns null
    // afterwards unless StoreValue sets it again.
    StorageLockHandle = null;
    StoreValue(value);
  }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsStorageAllocated() {
    return GetStorageLock() != null;
  }

  [DebuggerStepThrough]
  unsafe internal static void AcquireStorage() {
    // When no lock object exists, a fresh object is stored as the lock and the count starts at 0,
    // and every call then adds one. Two calls from an empty state leave StorageReferenceCount at
    // 2.
    if (!IsStorageAllocated()) {
      StorageLockHandle = null;
      StoreValue(new object());
      StorageReferenceCount = 0;
    }

    StorageReferenceCount = StorageReferenceCount + 1;
  }

  [DebuggerStepThrough]
  internal static void ReleaseStorage() {
    // Each release undoes one AcquireStorage, and only reaching exactly 0 frees the storage.
    // Starting from 2, two calls go to 1 and then 0, and only the second one calls FreeStorage.
    StorageReferenceCount = StorageReferenceCount - 1;
    if (StorageReferenceCount == 0) {
      FreeStorage();
    }
  }

  [DebuggerStepThrough]
  internal static void LockStorage() {
    // LockStorage and UnlockStorage expect the lock object to exist, and each Enter needs one Exit
    // on the same thread, as Monitor requires.
    Monitor.Enter(GetStorageLock());
  }

  [DebuggerStepThrough]
  internal static void UnlockStorage() {
    Monitor.Exit(GetStorageLock());
  }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryLockStorage() {
    bool locked = false;
    // Enters the monitor only when the lock object exists and returns whether it did, so
    // TryUnlockStorage belongs after a true result.
    if (IsStorageAllocated()) {
      Monitor.Enter(GetStorageLock());
      locked = true;
    }

    return locked;
  }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryUnlockStorage() {
    bool unlocked = false;
    if (IsStorageAllocated()) {
      Monitor.Exit(GetStorageLock());
      unlocked = true;
    }

    return unlocked;
  }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool AcquireStorageAndCheck() {
    // True when the lock object exists after the acquire; both _initatexit methods use this as
    // their precondition.
    AcquireStorage();
    return IsStorageAllocated();
  }

  [DebuggerStepThrough]
  internal static void ReleaseStorageFallback() {
    // Uses the same decrement-and-free-at-zero rule as ReleaseStorage.
    StorageReferenceCount = StorageReferenceCount - 1;
    if (StorageReferenceCount == 0) {
      FreeStorage();
    }
  }

  [DebuggerStepThrough]
  unsafe internal static int _initatexit_m() {
    int result = 0;
    // Returns 1 when storage exists and the list was set up, and 0 otherwise.
    if (AcquireStorageAndCheck()) {
      IntPtr block = Marshal.AllocHGlobal(128);
      // The block's address is kept only in encoded form, so readers must decode it before use.
      // Begin and end start equal, which marks an empty list, and 32 entries fill 128 bytes at
      // four bytes each.
      ExitListBegin = (delegate*<void>*) _encode_pointer(block.ToPointer());
      ExitListEnd = ExitListBegin;
      ExitListSize = 32u;
      result = 1;
    }

    return result;
  }

  [DebuggerStepThrough]
  unsafe internal static int _initatexit_app_domain() {
    // Reports 1 even when the storage check fails and no list is allocated.
    if (AcquireStorageAndCheck()) {
      IntPtr block = Marshal.AllocHGlobal(128);
      __onexitbegin_app_domain = (delegate*<void>*) _encode_pointer(block.ToPointer());
      __onexitend_app_domain = __onexitbegin_app_domain;
      __exit_list_size_app_domain = 32u;
    }

    return 1;
  }

  [DebuggerStepThrough]
  internal static ModuleHandle GetThisModuleHandle() {
    // ThisModule serves only to find the module that holds this code, so tokens resolve against
    // that module.
    return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
  }

  [DebuggerStepThrough]
  unsafe internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken) {
    ModuleHandle module = GetThisModuleHandle();
    // The pointer argument is never called. Its value is read as a metadata token for a method in
    // this module, resolved to a handle, and turned into that method's native entry point.
    RuntimeMethodHandle method = module.ResolveMethodHandle((int) methodToken);
    IntPtr pointer = method.GetFunctionPointer();
    return (delegate*<void*>) pointer.ToPointer();
  }

  /// <summary>
  /// Rational16 keeps its numerator at byte 0 and its denominator at byte 2. Reset writes 0 to
  /// both, giving 0/0, and Set writes the given pair. Rational32 and Rational64 use the same layout
  /// with 4-byte and 8-byte spacing.
  /// </summary>
  unsafe internal static Obratia.Dib.Rational16* ResetRational16(Obratia.Dib.Rational16* rational) {
    *(short*) rational = 0;
    *(short*) ((byte*) rational + 2) = 0;
    return rational;
  }

  unsafe internal static Obratia.Dib.Rational16* SetRational16(Obratia.Dib.Rational16* rational, short numerator, short denominator) {
    *(short*) rational = numerator;
    *(short*) ((byte*) rational + 2) = denominator;
    return rational;
  }

  unsafe internal static Obratia.Dib.Rational32* ResetRational32(Obratia.Dib.Rational32* rational) {
    *(int*) rational = 0;
    *(int*) ((byte*) rational + 4) = 0;
    return rational;
  }

  unsafe internal static Obratia.Dib.Rational32* SetRational32(Obratia.Dib.Rational32* rational, int numerator, int denominator) {
    *(int*) rational = numerator;
    *(int*) ((byte*) rational + 4) = denominator;
    return rational;
  }

  unsafe internal static Obratia.Dib.Rational64* ResetRational64(Obratia.Dib.Rational64* rational) {
    *(long*) rational = 0L;
    *(long*) ((byte*) rational + 8) = 0L;
    return rational;
  }

  unsafe internal static Obratia.Dib.Rational64* SetRational64(Obratia.Dib.Rational64* rational, long numerator, long denominator) {
    *(long*) rational = numerator;
    *(long*) ((byte*) rational + 8) = denominator;
    return rational;
  }

  /// <summary>
  /// Reverses the two bytes in place, turning a 16-bit value from little-endian to big-endian or
  /// back.
  /// </summary>
  unsafe internal static void SwapBytes2(byte* data) {
    byte first = data[0];
    data[0] = data[1];
    data[1] = first;
  }

  /// <summary>
  /// Bytes 78 56 34 12 become 12 34 56 78, so a little-endian 0x12345678 is then laid out as
  /// big-endian.
  /// </summary>
  unsafe internal static void SwapBytes4(byte* data) {
    byte swap = data[0];
    data[0] = data[3];
    data[3] = swap;
    swap = data[1];
    data[1] = data[2];
    data[2] = swap;
  }

  unsafe internal static void SwapGuidBytes(Obratia.Dib._Guid* guid) {
    // Switches the first three GUID fields between little-endian and big-endian order: the 4-byte
    // field at 0 and the 2-byte fields at 4 and 6. Bytes 8 to 15 are single-byte fields and stay
    // as they are.
    SwapBytes4((byte*) guid);
    SwapBytes2((byte*) guid + 4);
    SwapBytes2((byte*) guid + 6);
  }

  /// <summary>
  /// Copies the ints at offsets 4, 8 and 12 and leaves the target's first four bytes as they are.
  /// The derived Copy methods call this first and then copy their own offsets.
  /// </summary>
  unsafe internal static Obratia.Dib.CObject* CopyObjectFields(Obratia.Dib.CObject* target, Obratia.Dib.CObject* source) {
    *(int*) ((byte*) target + 4) = *(int*) ((byte*) source + 4);
    *(int*) ((byte*) target + 8) = *(int*) ((byte*) source + 8);
    *(int*) ((byte*) target + 12) = *(int*) ((byte*) source + 12);
    return target;
  }

  unsafe internal static void DestroyObject(Obratia.Dib.CObject* target) {
    ObjectQueryInterface(target, 0u, false);
  }

  /// <summary>
  /// Bit 0 of flags asks for the memory to be freed after cleanup; with flags 0 only ObjectRelease
  /// runs. The pointer is returned either way, and every Destruct method below follows this rule.
  /// </summary>
  unsafe internal static void* DestructObject(Obratia.Dib.CObject* target, uint flags) {
    ObjectRelease(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static sbyte* GetCStringBuffer(Obratia.Dib.CString* text) {
    return StringGetSBytePointer(text);
  }

  unsafe internal static Obratia.Dib.CString* CopyCString(Obratia.Dib.CString* target, Obratia.Dib.CString* source) {
    // After the base fields, the ints at 16, 20 and 24 are copied, so offsets 4 through 27 match
    // the source.
    CopyObjectFields((Obratia.Dib.CObject*) target, (Obratia.Dib.CObject*) source);
    *(int*) ((byte*) target + 16) = *(int*) ((byte*) source + 16);
    *(int*) ((byte*) target + 20) = *(int*) ((byte*) source + 20);
    *(int*) ((byte*) target + 24) = *(int*) ((byte*) source + 24);
    return target;
  }

  unsafe internal static void* DestructCString(Obratia.Dib.CString* target, uint flags) {
    StringDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static Obratia.Dib.CString* GetPStringPointer(Obratia.Dib.StringHolder* holder) {
    // The holder keeps its pointer in the four bytes at offset 4, and the ByteArrayHolder methods
    // read the same place.
    return (Obratia.Dib.CString*) *(int*) ((byte*) holder + 4);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  unsafe internal static bool IsSameByteArray(Obratia.Dib.ByteArrayHolder* holder, Obratia.Dib.CByteArray* byteArray) {
    // Compares addresses only, not the contents of the arrays.
    return (Obratia.Dib.CByteArray*) *(int*) ((byte*) holder + 4) == byteArray;
  }

  unsafe internal static Obratia.Dib.CByteArray* GetByteArrayPointer(Obratia.Dib.ByteArrayHolder* holder) {
    return (Obratia.Dib.CByteArray*) *(int*) ((byte*) holder + 4);
  }

  unsafe internal static void* DestructContainerProperties(Obratia.Dib.CContainerProperties* target, uint flags) {
    // The argument points 32 bytes into the allocation. For a pointer p, start is p minus 32, and
    // the cleanup adds 32 back so that disposal and release act at p. When bit 0 is set, the freed
    // block starts at p minus 32, which is also the address returned.
    byte* start = (byte*) target - 32;
    CleanupContainerProperties((Obratia.Dib.CContainerProperties*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerProperties(Obratia.Dib.CContainerProperties* target) {
    ContainerPropertiesDisposeNative((Obratia.Dib.CContainerProperties*) ((byte*) target + 32));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 32));
  }

  unsafe internal static Obratia.Dib.CContainerVideoProperties* CopyContainerVideoProperties(Obratia.Dib.CContainerVideoProperties* target, Obratia.Dib.CContainerVideoProperties* source) {
    // The video and audio property copies add no fields beyond what CopyContainerProperties
    // copies.
    CopyContainerProperties((Obratia.Dib.CContainerProperties*) target, (Obratia.Dib.CContainerProperties*) source);
    return target;
  }

  unsafe internal static void* DestructContainerVideoProperties(Obratia.Dib.CContainerVideoProperties* target, uint flags) {
    byte* start = (byte*) target - 32;
    CleanupContainerVideoProperties((Obratia.Dib.CContainerVideoProperties*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerVideoProperties(Obratia.Dib.CContainerVideoProperties* target) {
    VideoPropertiesDispose((Obratia.Dib.CContainerVideoProperties*) ((byte*) target + 32));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 32));
  }

  unsafe internal static void* DestructContainerVideoWriterProperties(Obratia.Dib.CContainerVideoWriterProperties* target, uint flags) {
    // Same shape as DestructContainerProperties but with an 80-byte offset: cleanup acts at the
    // passed pointer, and any free starts 80 bytes before it.
    byte* start = (byte*) target - 80;
    CleanupContainerVideoWriterProperties((Obratia.Dib.CContainerVideoWriterProperties*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerVideoWriterProperties(Obratia.Dib.CContainerVideoWriterProperties* target) {
    VideoWriterPropertiesDisposeNative((Obratia.Dib.CContainerVideoWriterProperties*) ((byte*) target + 80));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 80));
  }

  unsafe internal static Obratia.Dib.CContainerAudioProperties* CopyContainerAudioProperties(Obratia.Dib.CContainerAudioProperties* target, Obratia.Dib.CContainerAudioProperties* source) {
    CopyContainerProperties((Obratia.Dib.CContainerProperties*) target, (Obratia.Dib.CContainerProperties*) source);
    return target;
  }

  unsafe internal static void* DestructContainerAudioProperties(Obratia.Dib.CContainerAudioProperties* target, uint flags) {
    byte* start = (byte*) target - 32;
    CleanupContainerAudioProperties((Obratia.Dib.CContainerAudioProperties*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerAudioProperties(Obratia.Dib.CContainerAudioProperties* target) {
    AudioPropertiesDispose((Obratia.Dib.CContainerAudioProperties*) ((byte*) target + 32));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 32));
  }

  unsafe internal static Obratia.Dib.CContainerAudioWriterProperties* CopyContainerAudioWriterProperties(Obratia.Dib.CContainerAudioWriterProperties* target, Obratia.Dib.CContainerAudioWriterProperties* source) {
    CopyContainerAudioProperties((Obratia.Dib.CContainerAudioProperties*) target, (Obratia.Dib.CContainerAudioProperties*) source);
    byte* to = (byte*) target;
    byte* from = (byte*) source;
    // Copies seven ints at offsets 32, 36 and so on up to 56, covering bytes 32 to 59, and then
    // the two longs at 64 and 72.
    for (int offset = 32; offset <= 56; offset += 4) {
      *(int*) (to + offset) = *(int*) (from + offset);
    }

    *(long*) (to + 64) = *(long*) (from + 64);
    *(long*) (to + 72) = *(long*) (from + 72);
    return target;
  }

  unsafe internal static void* DestructContainerAudioWriterProperties(Obratia.Dib.CContainerAudioWriterProperties* target, uint flags) {
    byte* start = (byte*) target - 80;
    CleanupContainerAudioWriterProperties((Obratia.Dib.CContainerAudioWriterProperties*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerAudioWriterProperties(Obratia.Dib.CContainerAudioWriterProperties* target) {
    AudioWriterPropertiesDispose((Obratia.Dib.CContainerAudioWriterProperties*) ((byte*) target + 80));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 80));
  }

  unsafe internal static Obratia.Dib.CContainerDataReference* CopyContainerDataReference(Obratia.Dib.CContainerDataReference* target, Obratia.Dib.CContainerDataReference* source) {
    CopyObjectFields((Obratia.Dib.CObject*) target, (Obratia.Dib.CObject*) source);
    return target;
  }

  unsafe internal static void* DestructContainerDataReference(Obratia.Dib.CContainerDataReference* target, uint flags) {
    DataReferenceRelease(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static void CleanupElementaryDataReference(Obratia.Dib.CElementaryContainerDataReference* target) {
    DataReferenceRelease((Obratia.Dib.CContainerDataReference*) target);
  }

  unsafe internal static Obratia.Dib.CElementaryContainerDataReference* CopyElementaryDataReference(Obratia.Dib.CElementaryContainerDataReference* target, Obratia.Dib.CElementaryContainerDataReference* source) {
    // The base data-reference copy covers only the object fields; the long at offset 16 is copied
    // after it.
    CopyContainerDataReference((Obratia.Dib.CContainerDataReference*) target, (Obratia.Dib.CContainerDataReference*) source);
    *(long*) ((byte*) target + 16) = *(long*) ((byte*) source + 16);
    return target;
  }

  unsafe internal static void* DestructElementaryDataReference(Obratia.Dib.CElementaryContainerDataReference* target, uint flags) {
    CleanupElementaryDataReference(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  /// <summary>
  /// The sample destructors use the pointer as given, so the freed block and the returned value
  /// both start at target.
  /// </summary>
  unsafe internal static void* DestructContainerSampleRecord(Obratia.Dib.CContainerSample* target, uint flags) {
    ContainerSampleDisposeNative(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static void* DestructContainerVideoSample(Obratia.Dib.CContainerVideoSample* target, uint flags) {
    VideoSampleDisposeNative(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static void* DestructContainerAudioSample(Obratia.Dib.CContainerAudioSample* target, uint flags) {
    AudioSampleDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  /// <summary>
  /// Does nothing, so the only effect of CleanupContainerContext is ObjectRelease.
  /// </summary>
  unsafe internal static void NoOpContextCleanup(Obratia.Dib.CContainerContext* target) {
  }

  unsafe internal static void* DestructContainerContext(Obratia.Dib.CContainerContext* target, uint flags) {
    // The context steps back 8 bytes, while the file-stream context uses 16.
    byte* start = (byte*) target - 8;
    CleanupContainerContext((Obratia.Dib.CContainerContext*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerContext(Obratia.Dib.CContainerContext* target) {
    NoOpContextCleanup((Obratia.Dib.CContainerContext*) ((byte*) target + 8));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 8));
  }

  unsafe internal static Obratia.Dib.CContainerFileStreamContext* CopyContainerFileStreamContext(Obratia.Dib.CContainerFileStreamContext* target, Obratia.Dib.CContainerFileStreamContext* source) {
    // After the base context copy, the file-stream context copies its ints at offsets 8 and 12.
    CopyContainerContext((Obratia.Dib.CContainerContext*) target, (Obratia.Dib.CContainerContext*) source);
    *(int*) ((byte*) target + 8) = *(int*) ((byte*) source + 8);
    *(int*) ((byte*) target + 12) = *(int*) ((byte*) source + 12);
    return target;
  }

  unsafe internal static void* DestructContainerFileStreamContext(Obratia.Dib.CContainerFileStreamContext* target, uint flags) {
    byte* start = (byte*) target - 16;
    CleanupContainerFileStreamContext((Obratia.Dib.CContainerFileStreamContext*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerFileStreamContext(Obratia.Dib.CContainerFileStreamContext* target) {
    FileStreamContextClose((Obratia.Dib.CContainerFileStreamContext*) ((byte*) target + 16));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 16));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  unsafe internal static bool IsContainerBusy(Obratia.Dib.CContainer* container) {
    // Always false; the container argument is not read.
    return false;
  }

  unsafe internal static void* DestructContainer(Obratia.Dib.CContainer* target, uint flags) {
    // Container and reader destructors step back 16 bytes.
    byte* start = (byte*) target - 16;
    CleanupContainer((Obratia.Dib.CContainer*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainer(Obratia.Dib.CContainer* target) {
    ContainerDisposeNative((Obratia.Dib.CContainer*) ((byte*) target + 16));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 16));
  }

  unsafe internal static Obratia.Dib.CContainerReader* CopyContainerReader(Obratia.Dib.CContainerReader* target, Obratia.Dib.CContainerReader* source) {
    CopyContainer((Obratia.Dib.CContainer*) target, (Obratia.Dib.CContainer*) source);
    return target;
  }

  unsafe internal static void* DestructContainerReader(Obratia.Dib.CContainerReader* target, uint flags) {
    byte* start = (byte*) target - 16;
    CleanupContainerReader((Obratia.Dib.CContainerReader*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerReader(Obratia.Dib.CContainerReader* target) {
    ContainerReaderDispose((Obratia.Dib.CContainerReader*) ((byte*) target + 16));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 16));
  }

  unsafe internal static Obratia.Dib.CContainerWriter* CopyContainerWriter(Obratia.Dib.CContainerWriter* target, Obratia.Dib.CContainerWriter* source) {
    // The writer copies the base container and then the int at offset 16, and its destructor steps
    // back 20 bytes instead of 16.
    CopyContainer((Obratia.Dib.CContainer*) target, (Obratia.Dib.CContainer*) source);
    *(int*) ((byte*) target + 16) = *(int*) ((byte*) source + 16);
    return target;
  }

  unsafe internal static void* DestructContainerWriter(Obratia.Dib.CContainerWriter* target, uint flags) {
    byte* start = (byte*) target - 20;
    CleanupContainerWriter((Obratia.Dib.CContainerWriter*) start);
    if ((flags & 1u) != 0u) {
      delete(start);
    }

    return start;
  }

  unsafe internal static void CleanupContainerWriter(Obratia.Dib.CContainerWriter* target) {
    ContainerWriterClose((Obratia.Dib.CContainerWriter*) ((byte*) target + 20));
    ObjectRelease((Obratia.Dib.CObject*) ((byte*) target + 20));
  }

  /// <summary>
  /// The settings copies form a chain: the base copies the int at 4, the video and audio variants
  /// add the int at 8, and the writer variants add the int at 12. CopyContainerAudioWriterSettings
  /// therefore ends with offsets 4, 8 and 12 copied.
  /// </summary>
  unsafe internal static Obratia.Dib.ContainerProperties* CopyContainerSettings(Obratia.Dib.ContainerProperties* target, Obratia.Dib.ContainerProperties* source) {
    *(int*) ((byte*) target + 4) = *(int*) ((byte*) source + 4);
    return target;
  }

  unsafe internal static void* DestructContainerSettings(Obratia.Dib.ContainerProperties* target, uint flags) {
    // The settings destructors use the pointer as given, with no offset adjustment.
    ContainerPropertiesDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static Obratia.Dib.ContainerVideoProperties* CopyContainerVideoSettings(Obratia.Dib.ContainerVideoProperties* target, Obratia.Dib.ContainerVideoProperties* source) {
    CopyContainerSettings((Obratia.Dib.ContainerProperties*) target, (Obratia.Dib.ContainerProperties*) source);
    *(int*) ((byte*) target + 8) = *(int*) ((byte*) source + 8);
    return target;
  }

  unsafe internal static void* DestructContainerVideoSettings(Obratia.Dib.ContainerVideoProperties* target, uint flags) {
    ContainerVideoPropertiesDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static Obratia.Dib.ContainerVideoWriterProperties* CopyContainerVideoWriterSettings(Obratia.Dib.ContainerVideoWriterProperties* target, Obratia.Dib.ContainerVideoWriterProperties* source) {
    CopyContainerVideoSettings((Obratia.Dib.ContainerVideoProperties*) target, (Obratia.Dib.ContainerVideoProperties*) source);
    *(int*) ((byte*) target + 12) = *(int*) ((byte*) source + 12);
    return target;
  }

  unsafe internal static void* DestructContainerVideoWriterSettings(Obratia.Dib.ContainerVideoWriterProperties* target, uint flags) {
    VideoWriterPropertiesDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static Obratia.Dib.ContainerAudioProperties* CopyContainerAudioSettings(Obratia.Dib.ContainerAudioProperties* target, Obratia.Dib.ContainerAudioProperties* source) {
    CopyContainerSettings((Obratia.Dib.ContainerProperties*) target, (Obratia.Dib.ContainerProperties*) source);
    *(int*) ((byte*) target + 8) = *(int*) ((byte*) source + 8);
    return target;
  }

  unsafe internal static void* DestructContainerAudioSettings(Obratia.Dib.ContainerAudioProperties* target, uint flags) {
    ContainerAudioPropertiesDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  unsafe internal static Obratia.Dib.ContainerAudioWriterProperties* CopyContainerAudioWriterSettings(Obratia.Dib.ContainerAudioWriterProperties* target, Obratia.Dib.ContainerAudioWriterProperties* source) {
    CopyContainerAudioSettings((Obratia.Dib.ContainerAudioProperties*) target, (Obratia.Dib.ContainerAudioProperties*) source);
    *(int*) ((byte*) target + 12) = *(int*) ((byte*) source + 12);
    return target;
  }

  unsafe internal static void* DestructContainerAudioWriterSettings(Obratia.Dib.ContainerAudioWriterProperties* target, uint flags) {
    AudioWriterPropertiesDisposeUnmanaged(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }

  /// <summary>
  /// Only the int at offset 4 is copied.
  /// </summary>
  unsafe internal static Obratia.Dib.ContainerSample* CopyContainerSample(Obratia.Dib.ContainerSample* target, Obratia.Dib.ContainerSample* source) {
    *(int*) ((byte*) target + 4) = *(int*) ((byte*) source + 4);
    return target;
  }

  unsafe internal static void* DestructContainerSample(Obratia.Dib.ContainerSample* target, uint flags) {
    ContainerSampleDispose(target);
    if ((flags & 1u) != 0u) {
      delete(target);
    }

    return target;
  }
}
