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
}
