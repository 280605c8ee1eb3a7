/*
 * Exposes the size, data buffer and data reference of a native container sample by passing its
 * pointer to Module1 functions.
 */
namespace Obratia.Dib.ContainerFramework
{
	public partial class ContainerSample : global::System.IDisposable
	{
		private unsafe CContainerSample* @internal;

		public unsafe int GetLength()
		{
			return Module1.ContainerSampleGetSize(@internal);
		}

		public unsafe byte* GetData()
		{
			return Module1.ContainerSampleGetBuffer(@internal);
		}

		/// <summary>
		/// Only the address is passed, with no length argument.
		/// </summary>
		public unsafe void SetData(byte* data)
		{
			Module1.ContainerSampleSetBufferPointer(@internal, data);
		}

		public unsafe void* GetDataReference()
		{
			return (void*)Module1.ContainerSampleGetDataReference(@internal);
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
