/*
 * Owns a native GUID allocation outright instead of counting references. The constructor takes no
 * reference, and disposal frees the memory with delete and nulls the field.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed {

// owns a native GUID value and deletes it on disposal
public unsafe class GuidHandle : IDisposable {
protected _Guid* value;

// for internal use only
protected GuidHandle(_Guid* value) { this.value = value; }

#region IDisposable Members
	private void DisposeManaged() {
		ReleaseValue();
	}

	/// <summary>
	/// Two handles built over one pointer would each delete it, so each pointer must go to a single
	/// handle.
	/// </summary>
	private void ReleaseValue() {
		if (value != null){ Module1.delete(value); }
		value = null;
	}

internal _Guid* Value{
get{ return value; }
}
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseValue();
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
