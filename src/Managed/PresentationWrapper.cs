using System;
using System.Xml.Serialization;

using Obratia.Managed.Pipeline;
using Obratia.Managed.Net;
using Obratia.Managed.ComponentModel;

using ComponentModel = System.ComponentModel;

namespace Obratia.Managed
{
    /// <summary>
    /// This class is equivalent to <c>CPipelinePresentation</c>
    /// </summary>
    public class PresentationWrapper : IDisposable
    {
        #region Constructor / Destructor
        private void DestructorDispose()
        {
            DestructorUnmanagedDispose();
        }

        private unsafe void DestructorUnmanagedDispose()
        {
            // Clearing after release means a second Dispose, or a later finalizer, finds null and
            // does nothing.
            if (@object != null)
                Module1.ObjectDestroy((Dib.CObject*)@object);
            @object = null;
        }
        #endregion

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe Dib.CPipelinePresentation* @object;
          
        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe PresentationWrapper(Dib.CPipelinePresentation* @object)
        {
            // Adds a reference for the wrapper's lifetime, which is balanced by the single release
            // in disposal.
            this.@object = @object;
            if (this.@object != null)
                Module1.ObjectAddRef((Dib.CObject*)this.@object);
        }

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        internal unsafe Dib.CPipelinePresentation* Object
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
        /// <c>~PresentationWrapper</c>.   
        /// </param>
        /// <remarks>
        /// If <c>disposing</c> equals <c>true</c>, the method will have
        /// been called directly from <see cref="Dispose"/>. 
        /// If <c>disposing</c> is <c>false</c>, the method will
        /// have been called by the finalizer through <c>~PresentationWrapper</c>.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Either disposal path performs the same single release of the native reference.
            if (disposing)
                DestructorDispose();
            else
                DestructorUnmanagedDispose();
        }

        /// <summary>
        /// This is the fallback release for presentations that are never disposed. It does nothing
        /// if Dispose already ran.
        /// </summary>
        ~PresentationWrapper()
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
    }
}
