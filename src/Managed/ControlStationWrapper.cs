using System;

namespace Obratia.Managed
{
    /// <summary>
    /// This class is equivalent to <c>CPipelineControlStation</c>
    /// </summary>
    public class ControlStationWrapper : IDisposable
    {
        #region Constructor / Destructor
        private void DestructorDispose()
        {
            DestructorUnmanagedDispose();
        }

        /// <summary>
        /// Clearing the pointer after release makes repeated disposal a no-op instead of a second
        /// release.
        /// </summary>
        private unsafe void DestructorUnmanagedDispose()
        {
            if (@object != null)
                Module1.ObjectDestroy((Dib.CObject*)@object);
            @object = null;
        }
        #endregion

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe Dib.CPipelineControlStation* @object;

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe ControlStationWrapper(Dib.CPipelineControlStation* @object)
        {
            // A non-null station gains a reference owned by this wrapper, which is released on
            // Dispose or finalization.
            this.@object = @object;
            if (this.@object != null)
                Module1.ObjectAddRef((Dib.CObject*)this.@object);
        }

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        internal unsafe Dib.CPipelineControlStation* Object
        {
            get
            {
                return @object;
            }
        }

        /// <summary>
        /// Override this method to implement object-specific disposal.
        /// </summary>
        /// <param name="disposing">Specifies whether this object is being
        /// called from <see cref="Dispose"/> or called from
        /// <c>~ControlStationWrapper</c>.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches release the native reference exactly once.
            if (disposing)
                DestructorDispose();
            else
                DestructorUnmanagedDispose();
        }

        ~ControlStationWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// This function disposes of all resources, both managed
        /// and unmanaged
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Suppressing finalization after the release stops the finalizer from running again
            // for an object already released.
            GC.SuppressFinalize(this);
        }
    }
}
