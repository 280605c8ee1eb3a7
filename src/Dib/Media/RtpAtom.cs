using Obratia.Dib;
using Obratia.Dib.Net;

namespace Obratia.Dib.Media
{
	public class Atom : global::Obratia.Dib.Net.AtomValue
	{
		private void InitBlock()
		{
		}

		internal unsafe Atom(CAtom* internalAtom) : base(internalAtom)
		{
		}

		/// <summary>
		/// Only forwards to the base; the base owns the native atom's release.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Exceptions are not permitted in this context, so we will not test for a bad handle
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	public class DefaultAtom : Atom
	{
		internal unsafe DefaultAtom(CDefaultAtom* internalAtom) : base((CAtom*)internalAtom)
		{
		}

		internal unsafe CDefaultAtom* Internal
		{
			get
			{
				// Unchecked pointer cast, valid only if the wrapped atom really is a default atom.
				return (CDefaultAtom *) base.Internal;
			}
		}
	}
}
