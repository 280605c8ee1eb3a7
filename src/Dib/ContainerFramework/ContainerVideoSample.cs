/*
 * Reads the picture type and composition offset of a native video sample through the storage
 * library, turning the raw picture-type integer into a small enum. It releases the sample through
 * the shared dispose sequence.
 */
namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerVideoSample : ContainerSample
    {
        unsafe internal CContainerVideoSample *videoSample;

        public enum PictureType
        {
            I = 0,
            P = 1,
            B = 2
        }

        unsafe public PictureType GetPictureType()
        {
            // The cast does not check range, so a native value other than 0, 1 or 2 yields an
            // unnamed PictureType.
            return (PictureType) ContainerStorageModuleLibrary.ContainerVideoSampleGetPictureType(videoSample);
        }

        unsafe public int GetCompositionOffset()
        {
            return ContainerStorageModuleLibrary.ContainerVideoSampleGetCompositionOffset(videoSample);
        }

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
        /// Holds hours, minutes, seconds and frames as one byte each, all private to the struct.
        /// </summary>
        public struct TimeCode
        {
            private byte hours;
            private byte minutes;
            private byte seconds;
            private byte frames;
        }
    }
}
