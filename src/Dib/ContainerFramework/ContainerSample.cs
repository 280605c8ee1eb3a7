namespace Obratia.Dib.ContainerFramework
{
	public partial class ContainerSample : global::System.IDisposable
	{
		/// <summary>
		/// Native object handle; every member below passes it directly to native code.
		/// </summary>
		private unsafe CContainerSample* @internal;

		public unsafe int GetLength()
		{
			return Module1.ady(@internal);
		}

		public unsafe byte* GetData()
		{
			return Module1.aea(@internal);
		}

		public unsafe void SetData(byte* data)
		{
			Module1.aeb(@internal, data);
		}

		public unsafe void* GetDataReference()
		{
			return (void*)Module1.aec(@internal);
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
