// Stand-in for the C++ runtime's start-up hooks that Module1.cs names (outside code: the mixed-mode
// module's CRT). Plain declarations only, so the module's start-up helpers compile; nothing here
// starts or stops anything.
using System;

namespace CrtImplementationDetails
{
	internal struct LanguageSupport { }

	internal class ThisModule { }

	internal class Progress
	{
		internal enum State { NotStarted, Started, Finished }
	}
}

internal struct GcHandleSlot { }

internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

/// <summary>
/// The CRT's start-up state and hooks, as Module1.cs names them.
/// </summary>
internal unsafe partial class Module1
{
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;
	internal static __enative_startup_state __native_startup_state;
	internal static bool AppDomainInitialized;
	internal static bool NativeInitialized;
	internal static bool NativeExitPending;
	internal static bool StartupComplete;
	internal static bool UnloadFlag;
	internal static int AppExitFlag;
	internal static int ExitCallbackGuard;
	internal static int UnloadReferenceCount;
	internal static int StorageReferenceCount;
	internal static void* StorageLockHandle;
	internal static delegate*<void>* ExitListBegin;
	internal static delegate*<void>* ExitListEnd;
	internal static uint ExitListSize;
	internal static delegate*<void>* __onexitbegin_app_domain;
	internal static delegate*<void>* __onexitend_app_domain;
	internal static uint __exit_list_size_app_domain;
	internal static CrtImplementationDetails.Progress.State AppDomainProgressState;
	internal static CrtImplementationDetails.Progress.State ModuleProgressState;
	internal static CrtImplementationDetails.Progress.State ThreadProgressState;
	internal static CrtImplementationDetails.Progress.State InitProgressState;
	private static object storageLock;

	internal static bool CanInitializeAppDomain() { return false; }
	internal static bool CanInitializeNative() { return false; }
	internal static void InitializeDefaultAppDomain() { }
	internal static void InitializeNativeModule(CrtImplementationDetails.LanguageSupport* languageSupport) { }
	internal static void FinalizeNativeModule() { }
	internal static void RegisterHandler(EventHandler handler) { }
	internal static void ChainException(Exception inner, Exception outer) { }
	internal static void ReportFailure(string message, Exception exception) { }
	internal static void StoreValue(object value) { storageLock = value; }
	internal static object GetStorageLock() { return storageLock; }
	internal static void FreeStorage() { storageLock = null; }
	internal static void _app_exit_callback() { }
	internal static void _exit_callback() { }
	/// <summary>
	/// This stub's _cexit does nothing, whereas the C runtime's _cexit runs the registered exit
	/// routines and flushes streams without ending the process.
	/// </summary>
	internal static void _cexit() { }
	/// <summary>
	/// Gives the pointer back unchanged, unlike the runtime's _encode_pointer, which encodes it
	/// with a per-process value.
	/// </summary>
	internal static void* _encode_pointer(void* pointer) { return pointer; }
}
