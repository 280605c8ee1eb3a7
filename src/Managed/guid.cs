using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;

namespace Obratia.Managed
{

// represents the OLE GUID value type
public unsafe partial class Guid : GuidHandle {

// for internal use only
internal Guid(_Guid* value) : base(value) { }

// converts a native GUID to a boxed System.Guid, null to null
internal static object Convert(_Guid* value)
{
	return value == null ? null : (object)value->Value;
}

// GUIDs are equal when their values are
public static bool operator ==(Guid left, Guid right)
{
	if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
		return ReferenceEquals(left, right);
	return Equals(Convert(left.value), Convert(right.value));
}

public static bool operator !=(Guid left, Guid right)
{
	return !(left == right);
}

#region IDisposable Members

// destructor fearures deterministic finalization
	private void Dispose() {
	}

        /// <summary>
        /// The empty local cleanup runs first, and finally guarantees the base still deletes the
        /// native GUID.
        /// </summary>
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

/// <summary>
/// The converted result comes back boxed as ValueType, so callers must unbox it.
/// </summary>
public System.ValueType ToGuid()
{
	return (System.ValueType)Convert(value);
}
#endregion
}
}
