/*
 * Declares native record types. Most are empty structs with no fields, so pointers to them can be
 * typed but nothing can be read through them. The few that have fields put a CObject head (class
 * id, reference count, lock) first, or embed a record that does. A pointer to any of those can
 * therefore be cast to CObject* or to its base record.
 */
namespace Obratia.Dib
{
	// Records that only the native helpers nothing calls name (containers, MKV, MP4, profiles,
	// storage, writers and readers): the plainest declarations that let those helpers compile.
	public struct EmbeddedHeader { }
	/// <summary>
	/// An empty struct still has a size of one byte in C#. So sizeof on these records gives no
	/// native size, and they should only be used as pointer targets, never allocated by size.
	/// </summary>
	public struct CStream { }
	public struct Container { }
	public struct ContainerContext { }
	public struct ContainerStream { }
	public struct ContainerReader { }
	public struct ContainerWriter { }
	public struct ContainerSample { }
	public struct ContainerVideoSample { }
	public struct ContainerAudioSample { }
	public struct ContainerProperties { }
	public struct ContainerVideoProperties { }
	public struct ContainerVideoWriterProperties { }
	public struct ContainerAudioProperties { }
	public struct ContainerAudioWriterProperties { }
	public struct CContainer { }
	public struct CContainerContext { }
	public struct CContainerFileStreamContext { }
	public struct CContainerExternalContext { }
	public struct CContainerExternalStream { }
	public struct CContainerReader { }
	public struct CContainerWriter { }
	public struct CContainerSample { }
	public struct CContainerVideoSample { }
	public struct CContainerAudioSample { }
	public struct CContainerProperties { }
	public struct CContainerVideoProperties { }
	public struct CContainerVideoWriterProperties { }
	public struct CContainerAudioProperties { }
	public struct CContainerAudioWriterProperties { }
	public struct CContainerDataReference { }
	public struct CElementaryContainerDataReference { }
	public struct Mpeg4AvcDecoderConfiguration { }
	public struct CMpeg4ContainerReader { }
	public struct MkvVariable { }
	public struct CMkvObject { }
	public struct CMkvDark { }
	public struct CMkvVoid { }
	public struct CMkvCrc32 { }
	public struct CMkvElement { }
	public struct CMkvValue { }
	public struct CMkvNumber { }
	public struct CMkvUnsigned { }
	public struct CMkvSigned { }
	public struct CMkvFloat { }
	public struct CMkvString { }
	public struct CMkvContainerWriter { }
	public struct CPipelineHttp { }
	public struct CRtpProfile { }
	public struct CPipelineRtpProfile { }
	public struct CPipelineVideoProfile { }
	public struct CPipelinePcmAudioProfile { }
	public struct CPipelineAtomProfile { }
	public struct CPipelineMxfItemContainer { }
	public struct CPipelineMxfAtomContainer { }
	public struct CPipelineStorageModel { }
	public struct CPipelineDirectAttachedStorage { }
	public struct CPipelineStorageAreaNetwork { }
	public struct CPipelineWriter { }
	public struct CPipelineMovWriter { }
	public struct CPipelineMxfItemWriter { }
	public struct CPipelineMxfAtomWriter { }
	public struct CPipelineTifoWriter { }
	public struct CPipelineReader { }
	public struct CPipelineMovReader { }
	public struct CPipelineControlStation { }
	public struct CPipelineWebServiceTrigger { }

	/// <summary>
	/// A container: the path of its file, its track count and the TIFO version.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public struct CPipelineContainer { public CObject Base; public int Name; public int Tracks; public int Version; }
	/// <summary>
	/// Both container kinds embed CPipelineContainer as their only field, at offset zero. A pointer
	/// to either reads the same Name, Tracks and Version as the base record.
	/// </summary>
	public struct CPipelineTifoContainer { public CPipelineContainer Base; }
	public struct CPipelineMovContainer { public CPipelineContainer Base; }
	/// <summary>
	/// Like the other records, it starts with a CObject head, so it can go through the same object
	/// functions. Path is an int slot in the same style as CPipelineContainer's Name.
	/// </summary>
	public struct CPipelineNetworkAttachedStorage { public CObject Base; public int Path; }
	/// <summary>
	/// The enum has no named members, so a version exists only as its underlying int.
	/// CPipelineContainer keeps Version as a plain int rather than as this type.
	/// </summary>
	public enum TifoVersion { }
}
