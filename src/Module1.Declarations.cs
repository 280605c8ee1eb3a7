/*
 * Gives each listed helper the smallest body its signature allows. The dispose, release and close
 * helpers return at once, and the assign and copy helpers return their first pointer. None of them
 * touches memory, reference counts or the fields of the records they receive.
 */
using Obratia.Dib;

/// <summary>
/// What the native helpers that nothing calls name (the copy and destruct helpers of Module1.cs,
/// the container, MKV and MP4 members of Module1.RecordMembers.cs, Module1.Callbacks.cs's embedded
/// header): the plainest declarations, as no container, MKV or MP4 record is ever made.
/// </summary>
internal unsafe partial class Module1
{
	/// <summary>
	/// Takes the sample pointer and returns at once, as does every dispose, close and release
	/// helper below; a null pointer is as good as any other here.
	/// </summary>
	internal static void VideoSampleDispose(ContainerVideoSample* o) { }
	internal static void AudioSampleDisposeUnmanaged(ContainerAudioSample* o) { }
	internal static void ContainerStreamDispose(ContainerStream* o) { }
	internal static void ContainerDispose(Container* o) { }
	internal static void ContainerReaderDisposeUnmanaged(ContainerReader* o) { }
	internal static void ContainerWriterDispose(ContainerWriter* o) { }
	internal static void Mpeg4AvcDecoderConfigurationDispose(Mpeg4AvcDecoderConfiguration* o) { }
	internal static void Mpeg4ContainerReaderClose(CMpeg4ContainerReader* o) { }
	/// <summary>
	/// Returns o unchanged and never reads t.
	/// </summary>
	internal static CMkvObject* AssignMkvObject(CMkvObject* o, CMkvObject* t) { return o; }
	internal static void MkvObjectDispose(CMkvObject* o) { }
	internal static void MkvDarkDispose(CMkvDark* o) { }
	internal static void MkvVoidDispose(CMkvVoid* o) { }
	internal static void MkvCrc32Dispose(CMkvCrc32* o) { }
	internal static void MkvElementDispose(CMkvElement* o) { }
	internal static void MkvValueDispose(CMkvValue* o) { }
	internal static void MkvNumberDispose(CMkvNumber* o) { }
	internal static void MkvUnsignedDispose(CMkvUnsigned* o) { }
	internal static void MkvSignedDispose(CMkvSigned* o) { }
	internal static void MkvFloatDispose(CMkvFloat* o) { }
	internal static void MkvStringDispose(CMkvString* o) { }
	internal static void MkvContainerWriterDispose(CMkvContainerWriter* o) { }
	internal static void StreamDispose(CStream* o) { }
	/// <summary>
	/// The Native and Unmanaged suffixes keep apart helpers over different record types, for
	/// example CContainerProperties here and ContainerProperties at ContainerPropertiesDispose;
	/// both bodies are empty.
	/// </summary>
	internal static void ContainerPropertiesDisposeNative(CContainerProperties* o) { }
	internal static void VideoPropertiesDispose(CContainerVideoProperties* o) { }
	internal static void VideoWriterPropertiesDisposeNative(CContainerVideoWriterProperties* o) { }
	/// <summary>
	/// Like AssignMkvObject, o comes back as given and t is not read, so the result is always the
	/// pointer the caller passed first.
	/// </summary>
	internal static CContainerProperties* CopyContainerProperties(CContainerProperties* o, CContainerProperties* t) { return o; }
	internal static void AudioPropertiesDispose(CContainerAudioProperties* o) { }
	internal static void AudioWriterPropertiesDispose(CContainerAudioWriterProperties* o) { }
	internal static void DataReferenceRelease(CContainerDataReference* o) { }
	internal static void ContainerSampleDisposeNative(CContainerSample* o) { }
	internal static void VideoSampleDisposeNative(CContainerVideoSample* o) { }
	internal static void AudioSampleDispose(CContainerAudioSample* o) { }
	/// <summary>
	/// Returns o without reading t; a null o comes back as null.
	/// </summary>
	internal static CContainerContext* CopyContainerContext(CContainerContext* o, CContainerContext* t) { return o; }
	internal static void FileStreamContextClose(CContainerFileStreamContext* o) { }
	internal static void ContainerDisposeNative(CContainer* o) { }
	/// <summary>
	/// Returns o unchanged; t is not read.
	/// </summary>
	internal static CContainer* CopyContainer(CContainer* o, CContainer* t) { return o; }
	internal static void ContainerReaderDispose(CContainerReader* o) { }
	internal static void ContainerWriterClose(CContainerWriter* o) { }
	internal static void ContainerPropertiesDispose(ContainerProperties* o) { }
	internal static void ContainerVideoPropertiesDispose(ContainerVideoProperties* o) { }
	internal static void VideoWriterPropertiesDispose(ContainerVideoWriterProperties* o) { }
	internal static void ContainerAudioPropertiesDispose(ContainerAudioProperties* o) { }
	internal static void AudioWriterPropertiesDisposeUnmanaged(ContainerAudioWriterProperties* o) { }
	internal static void ContainerSampleDispose(ContainerSample* o) { }
	/// <summary>
	/// EmbeddedHeaderDispose also leaves its record untouched.
	/// </summary>
	internal static void EmbeddedHeaderDispose(EmbeddedHeader* o) { }
}
