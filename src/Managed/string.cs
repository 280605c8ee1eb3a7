using System;
using Obratia.Dib;

namespace Obratia.Managed {
// wraps a managed string
public unsafe class String : StringHandle {
#region Internal Methods

internal static string Convert(CString* native)
{
	string managed;
	// A null native string maps to null, not to an empty string.
	if (native == null)
		managed = null;
	else {
		// new System.String copies characters up to the first null char, so the result stays valid
		// after the native object is released.
		managed =
			new System.String(Module1.StringGetCharPointer(native));
	}
	return managed;
}
#endregion

// for internal use only
internal String(CString* @object) : base(@object) { }

// makes a native string holding the managed one
public static String FromString(string value)
{
	CString* native = Module1.StringCreate(value);
	String managed = new String(native);
	Module1.ObjectDestroy((CObject*)native);
	return managed;
}

#region IDisposable Members

// destructor fearures deterministic finalization
	private void Dispose() {
	}

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                try { Dispose(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
#endregion

#region Public Methods

// convert string to managed string
public override string ToString()
{
	// Each call builds a fresh copy, and after Dispose it returns null.
	return String.Convert(@object);
}
#endregion
}
}
