/*
 * Narrows Object to CDefaultAtom*; the cast holds because the only constructor accepts a
 * CDefaultAtom*.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed.Media {
public unsafe class DefaultAtom : Atom {
#region Internal Properties

internal new CDefaultAtom* Object
{
	get
	{
		return (CDefaultAtom*)base.Object;
	}
}
#endregion

// for internal use only
internal DefaultAtom(CDefaultAtom* @object) : base((CAtom*)@object) { }
}
}
