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
		return Module1.ByteArrayGetLength(@object);
	}
}
// gets a raw pointer to the managed array
public IntPtr Data
{
	get
	{
		// The pointer aims into native memory held by the array and is usable only while this
		// wrapper still holds its reference.
		return new IntPtr(Module1.ByteArrayGetData(@object));
	}
}
#endregion

#region Public Methods

// converts array to managed byte array
public Byte[] ToByteArray()
{
	// Each call produces a managed Byte[] from the native array via Convert.
	return ByteArray.Convert(@object);
}
#endregion
}
}
