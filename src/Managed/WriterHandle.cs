/*
 * Keeps one reference on a native pipeline writer: a non-null pointer gets AddRef in the
 * constructor and ObjectDestroy on Dispose or finalization. After that the field is null, so
 * another release does nothing. Dispose suppresses the finalizer so the reference is not dropped
 * twice.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed
{
    public class WriterHandle : IDisposable
    {
        protected unsafe CPipelineWriter* @object;

        /// <summary>
        /// A null pointer is kept without AddRef; the caller's own reference stays theirs to
        /// release.
        /// </summary>
        protected unsafe WriterHandle(CPipelineWriter* @object)
        {
            this.@object = @object;
            if (this.@object != null)
            {
                Module1.ObjectAddRef((CObject*)this.@object);
            }
        }

        ~WriterHandle()
        {
            Dispose(false);
        }

        private void ReleaseManaged()
        {
            ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            if (@object != null)
            {
                Module1.ObjectDestroy((CObject*)@object);
            }
            @object = null;
        }

        internal unsafe CPipelineWriter* Object
        {
            get { return @object; }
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
