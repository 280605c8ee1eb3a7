/*
 * Wraps a reference-counted native pipeline container: the constructor adds its own reference to a
 * non-null pointer, and Dispose or the finalizer drops that reference through ObjectDestroy. The
 * caller's reference is left alone, so whoever passed the pointer still releases their own.
 * Release nulls the field, making repeat disposal a no-op.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed
{
    public class ContainerHandle : IDisposable
    {
        protected unsafe CPipelineContainer* @object;

        /// <summary>
        /// A null pointer is stored as is and gets no AddRef, so Object then returns null.
        /// </summary>
        protected unsafe ContainerHandle(CPipelineContainer* @object)
        {
            this.@object = @object;
            if (this.@object != null)
            {
                Module1.ObjectAddRef((CObject*)this.@object);
            }
        }

        ~ContainerHandle()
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

        internal unsafe CPipelineContainer* Object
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
