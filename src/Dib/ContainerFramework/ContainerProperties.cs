/*
 * Holds a native container-properties pointer; Dispose forwards to Dispose(true) and suppresses
 * finalization.
 */
namespace Obratia.Dib.ContainerFramework
{
	public partial class ContainerProperties : global::System.IDisposable
	{
		private unsafe CContainerProperties* @internal;

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
