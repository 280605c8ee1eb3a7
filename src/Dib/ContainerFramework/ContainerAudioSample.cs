/*
 * Reports the packet and frame counts of a native audio sample by passing its stored pointer to
 * the storage library. It releases the sample through the same dispose sequence as the other
 * container wrappers.
 */
namespace Obratia.Dib.ContainerFramework
{
    public partial class ContainerAudioSample : ContainerSample
    {
        unsafe internal CContainerAudioSample *audioSample;

        unsafe public int GetPackets()
        {
            return ContainerStorageModuleLibrary.ContainerAudioSampleGetPackets(audioSample);
        }

        unsafe public int GetFrames()
        {
            return ContainerStorageModuleLibrary.ContainerAudioSampleGetFrames(audioSample);
        }

        unsafe override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally block makes base.Dispose(true) run even when DeleteInternal
                    // throws.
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
