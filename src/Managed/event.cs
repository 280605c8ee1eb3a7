using System;
using Obratia.Dib;

namespace Obratia.Managed {
// wraps a native event synchronization object
public unsafe class Event : EventHandle {

// for internal use only
internal Event(CEvent* @object) : base(@object) { }

#region IDisposable Members

// destructor fearures deterministic finalization
	private void Dispose() {
	}

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                // The empty local cleanup runs first, and finally guarantees the base releases its
                // event reference.
                try { Dispose(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
#endregion
}
}
