using System;
using Obratia.Dib;

namespace Obratia.Managed {
// provides access to a managed byte array
public unsafe partial class ByteArray : ByteArrayHandle {

// for internal use only
internal ByteArray(CByteArray* @object) : base(@object) { }

// copies a native array into a managed one, null to null
internal static Byte[] Convert(CByteArray* native)
{
	if (native == null)
		return null;
	return new ReadOnlySpan<Byte>(Module1.ByteArrayGetData(native), Module1.ByteArrayGetLength(native)).ToArray();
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

#region Public Properties

// gets a Int32 that represents the size of the array
public Int32 Length
{
	get
	{
		// This is read from the native object on every call and is only valid before Dispose,
		// which nulls @object.
		Int32 _val =
			Module1.ByteArrayGetLength(@object);
		return _val;
	}
}
// gets a raw pointer to the managed array
public IntPtr Data
{
	get
	{
		IntPtr _val;
		// The pointer aims into native memory held by the array and is usable only while this
		// wrapper still holds its reference.
		IntPtr ptr = new IntPtr((void*)Module1.ByteArrayGetData(@object));
        _val = ptr;
		return _val;
	}
}
#endregion

#region Public Methods

// converts array to managed byte array
public Byte[] ToByteArray()
{
	// Each call produces a managed Byte[] from the native array via Convert.
	Byte[] object_val = 
		ByteArray.Convert(@object);
	return object_val;
}
#endregion
}
}
