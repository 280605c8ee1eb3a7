/*
 * Writer wrapper around a private native pointer, released by DeleteInternal on explicit disposal,
 * with the base dispose guaranteed to follow. Finalization forwards to the base only.
 */
using Obratia.Dib;
using Obratia.Dib.Media;

namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerWriter : Container
    {
        unsafe private CContainerWriter *writer;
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
