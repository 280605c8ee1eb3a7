/*
 * Owns one native video-format struct through a pointer that derived types assign. It is freed
 * with Module1.delete, not by a reference release, when Dispose or the finalizer runs. The field
 * is nulled afterward, so a repeat release does nothing.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed
{
    public class VideoFormatHandle : IDisposable
    {
        /// <summary>
        /// Null until a derived constructor sets it, and null again after release.
        /// </summary>
        protected unsafe CPipelineQuickTimePresentation.VideoFormat* value;

        ~VideoFormatHandle()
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

        internal unsafe CPipelineQuickTimePresentation.VideoFormat* Value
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
