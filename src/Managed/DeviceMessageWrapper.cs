using System;

namespace Obratia.Managed
{
    /// <summary>
    /// A base class for managed resources with unmanaged resources.
    /// </summary>
    public class DeviceMessageWrapper : IDisposable
    {
        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe Dib.CPipelineDeviceMessage* @object;
        
        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe DeviceMessageWrapper(Dib.CPipelineDeviceMessage* @object)
        {
            // The wrapper adds its own reference, so the caller keeps, and remains responsible
            // for, whatever reference it already held.
            this.@object = @object;
            if (this.@object != null)
                Module1.ObjectAddRef((Dib.CObject*)this.@object);
        }

        #region Destructor / Dispose

        private void DestructorDispose()
        {
            DestructorUnmanagedDispose();
        }

        private unsafe void DestructorUnmanagedDispose()
        {
            // The pointer is cleared after release, so a second Dispose, or the finalizer running
            // after Dispose, does nothing.
            if (@object != null)
                Module1.ObjectDestroy((Dib.CObject*)@object);
            @object = null;
        }

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        internal unsafe Dib.CPipelineDeviceMessage* Object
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
        /// <c>~DeviceMessageWrapper</c>.   
        /// </param>
        /// <remarks>
        /// If <c>disposing</c> equals <c>true</c>, the method will have
        /// been called directly from <see cref="Dispose"/>. 
        /// If <c>disposing</c> is <c>false</c>, the method will
        /// have been called by the finalizer through <c>~DeviceMessageWrapper</c>.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Both paths end in the same single release of the native reference.
            if (disposing)
                DestructorDispose();
            else
                DestructorUnmanagedDispose();
        }

        /// <summary>
        /// This is the backstop for wrappers that are never disposed. It releases only the native
        /// reference.
        /// </summary>
        ~DeviceMessageWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// This function disposes of all resources, both managed
        /// and unmanaged
        /// </summary>
        public void Dispose()
        {
            // Call to the class's member dispose,
            // and state that we are also disposing 
            // managed resources.
            this.Dispose(true);

            // Indicate to the GC that we have destructed here,
            // so don't bother running off the finalizer.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
