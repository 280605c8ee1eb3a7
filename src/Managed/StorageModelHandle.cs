/*
 * Holds one reference on a native storage model: the constructor adds a reference to a non-null
 * pointer, and Dispose or the finalizer drops it with ObjectDestroy and nulls the field. Both
 * dispose paths end in ReleaseNative, so disposing twice releases only once, and Dispose stops the
 * finalizer from running afterward.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed
{
    public class StorageModelHandle : IDisposable
    {
        protected unsafe CPipelineStorageModel* @object;

        /// <summary>
        /// The caller keeps its own reference and must release it separately.
        /// </summary>
        protected unsafe StorageModelHandle(CPipelineStorageModel* @object)
        {
            this.@object = @object;
            if (this.@object != null)
            {
                Module1.ObjectAddRef((CObject*)this.@object);
            }
        }

        ~StorageModelHandle()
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

        internal unsafe CPipelineStorageModel* Object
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
