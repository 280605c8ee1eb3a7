/*
 * A managed atom built on AtomHandle, which holds the native reference; the empty private Dispose
 * is the hook that runs before the base release in the override.
 */
using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;

namespace Obratia.Managed.Media {

public unsafe class Atom : AtomHandle {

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
        // for internal use only
        internal Atom(CAtom* @object) : base(@object) { }
}
}
