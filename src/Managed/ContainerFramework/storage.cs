/*
 * Managed wrappers over native container samples: a general sample that exposes its buffer, size
 * and data reference, plus video and audio samples that add picture and packet details. Each
 * wrapper level calls ObjectAddRef on the pointer it receives. A video or audio sample therefore
 * holds two references to the same native object, one taken by ContainerSample and one by the
 * subclass, and disposal gives them back most derived first. Getters pass the stored pointer
 * straight to the native calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Obratia.Dib;

namespace Obratia.Managed.ContainerFramework{

// represents a sample of data with metadata
public unsafe partial class ContainerSample : IDisposable {

private CContainerSample* @internal;

#region Public Static Methods

//--------------------------------------------------------------------
// release the underlying data object that is deep copied from the atom
public static void ReleaseDataReference(void* reference)
{
	// A null reference is accepted and ignored.
	if (reference == null)
		return;
	Module1.ObjectDestroy((CObject*)reference);
}
#endregion

// for internal use only
protected ContainerSample(CContainerSample* @internal) {
	if (@internal != null) {
		Module1.ObjectAddRef((CObject*)@internal);
	}
	this.@internal = @internal;
}

#region IDisposable Members

	private void ReleaseInternal() {
		if (@internal != null) {
            Module1.ObjectDestroy((CObject*)@internal);
			@internal = null;
		}
	}

        /// <summary>
        /// Unlike the handle classes, the false branch releases nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseInternal();
            }

        }


	 public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

#endregion

#region Public Methods
	public Int32 GetLength()
	{
		// Passes the stored pointer as is, so after disposal the native call receives null.
		return Module1.ContainerSampleGetSize(@internal);
	}
	public Byte* GetData()
	{
		return Module1.ContainerSampleGetBuffer(@internal);
	}
	public void SetData(Byte* data)
	{
		Module1.ContainerSampleSetBufferPointer(@internal, data);
	}
	public void* GetDataReference()
	{
		return (void*)Module1.ContainerSampleGetDataReference(@internal);
	}

//--------------------------------------------------------------------
// set property with file to create data object for the atom
public Int32 SetProperty(string name, string path)
{
    // The path is copied as ANSI, and the length counts its bytes and the terminator, so "a.mp4"
    // is sent as 6.
    IntPtr strPtr = Marshal.StringToHGlobalAnsi(path);
    // The result is kept until the buffer has been freed, so the buffer never outlives this
    // method.
    int result = SetProperty(name, MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)strPtr).Length + 1, strPtr);
	Marshal.FreeHGlobal(strPtr);
	return result;
}
#endregion
}

// represents one sample of video data and metadata
public unsafe class ContainerVideoSample : ContainerSample {

internal CContainerVideoSample* @internal;

// for internal use only
internal ContainerVideoSample(CContainerVideoSample* @internal) : base((CContainerSample*)@internal) {
// If adding the second reference throws, success stays false and the finally block drops the
// reference the base constructor already took.
bool success = false;
try {
	if (@internal != null) {
		Module1.ObjectAddRef((CObject*)@internal);
	}
	this.@internal = @internal;
	success = true;
}
finally {
	if (!success){ base.Dispose(true); }
	}
}

#region IDisposable Members

// destructor fearures deterministic finalization
	private new void Dispose() {
		if (@internal != null) {
            Module1.ObjectDestroy((CObject*)@internal);
			@internal = null;
		}
	}

                /// <summary>
                /// A plain Dispose() here binds to the private method above, which drops this
                /// level's reference; the finally then lets the base drop its own. Outside code
                /// calling Dispose() gets the base's public method, which still reaches this
                /// override virtually.
                /// </summary>
                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { Dispose(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
#endregion

#region Public Types
/// <summary>
/// GetPictureType casts the native int directly, so a value other than 0, 1 or 2 gives an unnamed
/// PictureType.
/// </summary>
public enum PictureType : int
{
BiPredicted		= 0x2,
Predicted		= 0x1,
Intra			= 0x0
}

public struct TimeCode
{
	Byte hours;
	Byte minutes;
	Byte seconds;
	Byte frames;
}
#endregion

#region Public Methods
	public PictureType GetPictureType()
	{
		return (PictureType) Module1.VideoSampleGetPictureType(@internal);
	}
	public Int32 GetCompositionOffset()
	{
		return Module1.VideoSampleGetCompositionOffset(@internal);
	}
	public Byte* GetAtomData()
	{
		return Module1.VideoSampleGetData(@internal);
	}
	public Int32 GetAtomLength()
	{
		return Module1.VideoSampleGetDataSize(@internal);
	}
	public void SetAtomData(Byte* data, Int32 length)
	{
		Module1.VideoSampleSetData(@internal, data,length);
	}
#endregion
}

public unsafe class ContainerAudioSample : ContainerSample {
internal CContainerAudioSample* @internal;

// for internal use only
internal ContainerAudioSample(CContainerAudioSample* @internal) : base((CContainerSample*)@internal) {
// Uses the same two-reference scheme as the video sample: on failure, only the base reference is
// dropped.
bool success = false;
try {
	if (@internal != null) {
		Module1.ObjectAddRef((CObject*)@internal);
	}
	this.@internal = @internal;
	success = true;
}
finally {
	if (!success){ base.Dispose(true); }
	}
}

#region IDisposable Members

// destructor fearures deterministic finalization
	private new void Dispose() {
		if (@internal != null) {
            Module1.ObjectDestroy((CObject*)@internal);
			@internal = null;
		}
	}

                protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { Dispose(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
#endregion

#region Public Methods
	public Int32 GetPackets()
	{
		return Module1.AudioSampleGetPackets(@internal);
	}
	public Int32 GetFrames()
	{
		return Module1.AudioSampleGetSampleCount(@internal);
	}
#endregion
}
}
