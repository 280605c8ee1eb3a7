/*
 * Owns a CTimeCode pointer outright: no reference is taken, and disposal deletes it and nulls the
 * field, so repeated Dispose calls free it once.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed {
// generic timecode representation
public unsafe class TimeCodeHandle : System.IDisposable{
protected CTimeCode* value;

/// <summary>
/// Leaves value null for subclasses that allocate the struct themselves after base construction.
/// </summary>
protected TimeCodeHandle() { }

protected TimeCodeHandle(CTimeCode* value) { this.value = value; }

#region IDisposable Members
	private void DisposeManaged() {
		ReleaseValue();
	}

	private void ReleaseValue() {
		if (value != null){ Module1.delete(value); }
		value = null;
	}

internal CTimeCode* Value{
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
