using System;
using SysXml = System.Xml;
using Serialization = System.Xml.Serialization;

using Obratia.Managed.Media;
using Obratia.Managed.ComponentModel;            

namespace Obratia.Managed
{
    /// <summary>
    /// This class is equivalent to <c>CPipelineClient</c>
    /// </summary>
    public class ClientWrapper : IDisposable
    {
        #region Constructor / Destructor
        /// <summary>
        /// Holds no managed resources of its own and only forwards to the native release.
        /// </summary>
        private void DestructorDispose()
        {

            DestructorUnmanagedDispose();
        }

        private unsafe void DestructorUnmanagedDispose()
        {
            // Nulling the pointer after release makes Dispose idempotent and keeps the finalizer
            // from releasing twice.
            if (@object != null)
                Module1.ObjectDestroy((Dib.CObject*)@object);
            @object = null;
        }
        #endregion

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe Dib.CPipelineClient* @object;
          
        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        protected unsafe ClientWrapper(Dib.CPipelineClient* @object)
        {
            // The wrapper holds its own native reference, independent of the one the caller passed
            // in.
            this.@object = @object;
            if (this.@object != null)
                Module1.ObjectAddRef((Dib.CObject*)this.@object);
        }

        /// <summary>
        /// This is the unmanaged object
        /// </summary>
        internal unsafe Dib.CPipelineClient* Object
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
        /// <c>~ClientWrapper</c>.   
        /// </param>
        /// <remarks>
        /// If <c>disposing</c> equals <c>true</c>, the method will have
        /// been called directly from <see cref="Dispose"/>. 
        /// If <c>disposing</c> is <c>false</c>, the method will
        /// have been called by the finalizer through <c>~ClientWrapper</c>.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Both paths release the native reference once. Subclasses must call this base method,
            // or the reference leaks.
            if (disposing)
                DestructorDispose();
            else
                DestructorUnmanagedDispose();
        }

        /// <summary>
        /// The finalizer releases the native reference only if Dispose was never called.
        /// </summary>
        ~ClientWrapper()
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
