/*
 * Holds a native byte array with one added reference while the wrapper lives, and gives that
 * reference back through ObjectDestroy when disposed; ByteArray builds its length, data and copy
 * members on it.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed {

// holds a reference on a native byte array object
public unsafe class ByteArrayHandle : IDisposable {
protected CByteArray* @object;

protected ByteArrayHandle(CByteArray* @object) {
	this.@object = @object;
	if (this.@object != null) {
		Module1.ObjectAddRef((CObject*)this.@object);
	}
}

#region IDisposable Members
	private void DisposeManaged() {
		ReleaseObject();
	}

	private void ReleaseObject() {
		if (@object != null) {
			Module1.ObjectDestroy((CObject*)@object);
		}
		@object = null;
	}

internal CByteArray* Object{
get{ return @object; }
}
        /// <summary>
        /// Both branches release the same reference. The class declares no finalizer, so the false
        /// branch runs only when a subclass passes false, as the derived overrides do in their else
        /// branch.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseObject();
            }
        }

	 public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion
}
}
