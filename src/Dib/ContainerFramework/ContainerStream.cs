/*
 * Defines an abstract stream contract over raw byte pointers: capability checks, length and
 * position, seeking, reading, writing and closing. Subclasses supply all of it, and this base
 * keeps no state of its own.
 */
namespace Obratia.Dib.ContainerFramework
{
	public abstract class ContainerStream : global::System.IDisposable
	{
		public enum SeekOrigin
		{
			Begin,
			Current,
			End
		}

		/// <summary>
		/// The bool result is marshalled as a one-byte value, as are the results of CanSeek and
		/// CanWrite.
		/// </summary>
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool CanRead();

		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool CanSeek();

		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool CanWrite();

		public abstract long GetLength();

		public abstract long GetPosition();

		/// <summary>
		/// Position is a pointer to a long, so callers must supply writable storage for it.
		/// </summary>
		public abstract unsafe int Seek(long offset, SeekOrigin origin, long* position);

		public abstract unsafe int Read(byte* buffer, int length);

		public abstract unsafe int Write(byte* buffer, int length);

		public abstract void Close();

		protected ContainerStream()
		{
		}

		private void Release()
		{
		}

		/// <summary>
		/// Empty here. Subclasses override it to release their own resources, and Dispose calls it
		/// with true.
		/// </summary>
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
