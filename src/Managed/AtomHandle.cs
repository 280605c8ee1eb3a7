/*
 * Keeps one counted reference to a native atom for as long as the wrapper lives. The constructor
 * calls ObjectAddRef on a non-null pointer, and disposal hands that reference back through
 * ObjectDestroy once.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed {

// holds a reference on a native atom object
public unsafe class AtomHandle : IDisposable {
protected CAtom* @object;

protected AtomHandle(CAtom* @object) {
	this.@object = @object;
	if (this.@object != null) {
		Module1.ObjectAddRef((CObject*)this.@object);
	}
}

#region IDisposable Members
	private void DisposeManaged() {
		ReleaseObject();
	}

	/// <summary>
	/// Clears the field after the destroy call, so a second Dispose finds null and makes no native
	/// call.
	/// </summary>
	private void ReleaseObject() {
		if (@object != null) {
			Module1.ObjectDestroy((CObject*)@object);
		}
		@object = null;
	}

internal CAtom* Object{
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
