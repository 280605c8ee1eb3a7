/*
 * Wraps a pointer to a native container and lets callers set a string property from a managed
 * string. The string is copied into unmanaged memory as null-terminated ANSI bytes before it is
 * passed on.
 */
using System.Runtime.InteropServices;

namespace Obratia.Dib.ContainerFramework
{
	public partial class Container : global::System.IDisposable
	{
		/// <summary>
		/// Values are implicit and run from 0 in declaration order, so reordering members changes
		/// their numbers.
		/// </summary>
		public enum Format
		{
			TIFO,
			MPEG4,
			FLV,
			OP1A,
			OPATOM,
			MKV
		}

		protected unsafe CContainer* @internal;

		public unsafe int SetProperty(string name, string path)
		{
			sbyte* ptr = (sbyte*)Marshal.StringToHGlobalAnsi(path);
			// Length counts the converted bytes and adds one for the terminating null.
			int result = SetProperty(name, MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)ptr).Length + 1, (global::System.IntPtr)ptr);
			// The buffer is freed right after the call, so the pointer only stays valid while that
			// call runs.
			Marshal.FreeHGlobal((global::System.IntPtr)ptr);
			return result;
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
