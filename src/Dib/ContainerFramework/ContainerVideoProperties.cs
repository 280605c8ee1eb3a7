/*
 * Wraps native video properties, disposes them like the other container wrappers, and defines
 * three field-order codes as signed integers.
 */
using Obratia.Dib;

namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerVideoProperties : ContainerProperties
    {
        unsafe internal CContainerVideoProperties *videoProperties;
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

        /// <summary>
        /// The sign carries the field order: zero is progressive, negative is lower field first,
        /// and positive is upper field first.
        /// </summary>
        static public int Progressive = 0x0;
        static public int InterlacedLowerFieldFirst = -1;
        static public int InterlacedUpperFieldFirst = 1;
    }
}
