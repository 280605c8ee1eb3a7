/*
 * Declares the two abstract contracts that native container code is driven through.
 * ContainerStream is a byte stream with raw-pointer reads, writes and seeks, and ContainerContext
 * opens a System.IO.Stream for one aspect and index of a container.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Obratia.Managed;

namespace Obratia.Managed.ContainerFramework
{
	public abstract class ContainerStream : IDisposable
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool CanRead();

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool CanSeek();

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool CanWrite();

		public abstract long GetLength();

		public abstract long GetPosition();

		/// <summary>
		/// Returns a status code, and the resulting position is written through the position
		/// pointer.
		/// </summary>
		public abstract unsafe int Seek(long offset, ContainerStream.SeekOrigin origin, long* position);

		public abstract unsafe int Read(byte* buffer, int length);

		public abstract unsafe int Write(byte* buffer, int length);

		public abstract void Close();

		protected ContainerStream()
		{
		}

		private void DisposeManaged()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Numbered as System.IO.SeekOrigin is, so a cast between the two keeps its meaning.
		/// </summary>
		public enum SeekOrigin
		{
			Current = 1,
			Begin = 0,
			End = 2
		}
	}
	public abstract class ContainerContext
	{
		public ContainerContext()
		{
		}

		public abstract Stream OpenStream(Aspect aspect, int index);

		public enum Aspect
		{
			Metadata = 4,
			Index = 3,
			Audio = 2,
			Video = 1,
			Interleaved = 0
		}
	}
}
