using Obratia;
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed.PipelineFramework
{
    /// <summary>
    /// The parameters must match what native code calls through the function pointer given to
    /// PipelineCreate.
    /// </summary>
    unsafe internal delegate Result PipelineFrameDelegate( PipelineFrameType frameType, CRtpFrame *frame );

    /// <summary>
    /// The kind of frame the native pipeline hands to the frame delegate.
    /// </summary>
    public enum PipelineFrameType
    {
        PipelineFrameVideo = 0,
        PipelineFrameAudio = 1,
        Data = 0,
        EndOfFile = 1,
    }
}
