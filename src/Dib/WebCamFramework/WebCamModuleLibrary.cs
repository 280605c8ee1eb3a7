/*
 * The signature of the per-frame callback that WebCam passes to native code as a function pointer.
 */
using Obratia.Dib;

namespace Obratia.Dib.WebCamFramework
{
    unsafe delegate Result WebCamFrameDelegate(WebCamFrameType frameType, CRtpFrame *frame);
}
