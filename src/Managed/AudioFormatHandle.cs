/*
 * Owns one native audio-format struct through a pointer that derived types assign, and frees it
 * with Module1.delete when Dispose or the finalizer runs. Both dispose paths end in ReleaseNative,
 * which nulls the pointer, so a second release does nothing.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed
{
    public class AudioFormatHandle : IDisposable
    {
        /// <summary>
        /// Null until a derived constructor sets it, and null again after release; the Value getter
        /// returns it without any check.
        /// </summary>
        protected unsafe CPipelineQuickTimePresentation.AudioFormat* value;

        ~AudioFormatHandle()
        {
            Dispose(false);
        }

        private void ReleaseManaged()
        {
            ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            if (value != null)
            {
                Module1.delete(value);
            }
            value = null;
        }

        internal unsafe CPipelineQuickTimePresentation.AudioFormat* Value
        {
            get { return value; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
            else
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
