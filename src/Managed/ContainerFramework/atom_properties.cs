/*
 * Managed wrappers over a hierarchy of native container property sets, from a general set through
 * video and audio sets to their writer variants. Each level keeps its own native pointer. Disposal
 * runs the most derived release first and each base release inside a finally block, so a lower
 * level still releases even if a higher one throws. SetProperty turns a managed string into a
 * temporary ANSI buffer for the native call.
 */
using System;
using System.Runtime.InteropServices;
using Obratia.Dib;

namespace Obratia.Managed.ContainerFramework {

// a map interface that offers direct access to a collection of properties
public unsafe partial class ContainerProperties : IDisposable {

private CContainerProperties* @internal;

#region Public Methods

public void SetProperty(string name, string data)
{
	// The text is copied to unmanaged memory as ANSI. The length counts its bytes and the
	// terminating null, so "abc" is sent as 4.
	IntPtr strPtr = Marshal.StringToHGlobalAnsi(data);
	SetProperty( name, MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)strPtr).Length + 1, strPtr);
	// The buffer is freed right after the call, so the native side has to copy the text rather
	// than keep the pointer.
	Marshal.FreeHGlobal(strPtr);
}

        /// <summary>
        /// Releases only when disposing; with false, nothing is released at this level.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseProperties();
            }
        }

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
#endregion
}

public unsafe partial class ContainerVideoProperties : ContainerProperties {

internal CContainerVideoProperties* @internal;
                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { ReleaseVideoProperties(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }

#region Public Static Fields
/// <summary>
/// These are static fields rather than constants, so their values are read at run time and can be
/// reassigned.
/// </summary>
public static int Progressive = 0;
public static int InterlacedLowerFieldFirst = -1;
public static int InterlacedUpperFieldFirst = 1;
#endregion
}

public unsafe partial class ContainerVideoWriterProperties : ContainerVideoProperties {
internal CContainerVideoWriterProperties* @internal;
                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { ReleaseVideoWriterProperties(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
}

public unsafe partial class ContainerAudioProperties : ContainerProperties {

internal CContainerAudioProperties* @internal;
                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { ReleaseAudioProperties(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
}

public unsafe partial class ContainerAudioWriterProperties : ContainerAudioProperties {

internal CContainerAudioWriterProperties* @internal;
                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { ReleaseAudioWriterProperties(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
}
}
