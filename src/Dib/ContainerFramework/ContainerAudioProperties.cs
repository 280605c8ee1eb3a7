/*
 * Wraps a native audio-properties pointer and, on explicit disposal, calls DeleteInternal before
 * the base class disposes. The finalizer path only forwards to the base.
 */
using Obratia.Dib;

namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerAudioProperties : ContainerProperties
    {
        unsafe internal CContainerAudioProperties* audioProperties;
        unsafe override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DeleteInternal();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }
}
