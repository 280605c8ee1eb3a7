/*
 * The signature of the managed callback that Pipeline hands to native code for each frame.
 */
using Obratia.Dib.Media;

namespace Obratia.Dib.PipelineFramework
{
    unsafe delegate Result PipelineFrameDelegate(PipelineFrameType frameType, CRtpFrame *frame);
}
