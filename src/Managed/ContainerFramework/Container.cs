using System;
using System.Runtime.InteropServices;
using Obratia.Dib;

namespace Obratia.Managed.ContainerFramework
{
	public partial class Container : IDisposable
	{
		protected unsafe CContainer* @internal;

		/// <summary>
		/// Marshals path into a temporary ANSI buffer and frees it as soon as the overload returns.
		/// The length counts the buffer's bytes and its terminator. The callee must not keep the pointer.
		/// </summary>
		public unsafe int SetProperty(string name, string path)
		{
			sbyte* ptr = (sbyte*)Marshal.StringToHGlobalAnsi(path);
			int result = this.SetProperty(name, MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)ptr).Length + 1, (IntPtr)ptr);
			Marshal.FreeHGlobal((IntPtr)ptr);
			return result;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.ReleaseContainer();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public enum Format
		{
			MKV = 5,
			OPATOM = 4,
			OP1A = 3,
			FLV = 2,
			MPEG4 = 1,
			TIFO = 0
		}
	}
	public partial class ContainerReader : Container
	{
		private unsafe CContainerReader* reader;

		/// <summary>
		/// Releases reader state before the base container. The finally still releases the
		/// container if ReleaseReader throws, and the return skips the non-disposing call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseReader();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
	public partial class ContainerWriter : Container
	{
		private unsafe CContainerWriter* writer;

		/// <summary>
		/// Same order as the reader: writer state first, then the container in finally.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseWriter();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
