/*
 * Keeps a native string object alive with one counted reference, released through ObjectDestroy
 * when disposed. String.FromString calls ObjectDestroy once right after this constructor's
 * ObjectAddRef, leaving the wrapper's reference in place.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed {

// holds a reference on a native string object
public unsafe class StringHandle : IDisposable {
protected CString* @object;

protected StringHandle(CString* @object) {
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

internal CString* Object{
get{ return @object; }
}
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
