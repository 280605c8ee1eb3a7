/*
 * Holds a pointer to a native data sample. Dispose(true) calls DeleteInternal and then
 * base.Dispose(true), while Dispose(false) skips DeleteInternal and forwards to the base only.
 */
using Obratia.Dib;

namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerDataSample : ContainerSample
    {
        unsafe internal CContainerDataSample *dataSample;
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
