using Obratia.Dib;

namespace Obratia.Managed.WebCamFramework
{
    /// <summary>
    /// The parameters must match what native code calls through the function pointer given to
    /// WebCamCreate.
    /// </summary>
    unsafe internal delegate Result WebCamFrameDelegate( WebCamFrameType frameType, CRtpFrame *frame );
}
