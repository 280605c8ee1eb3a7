using Obratia.Dib;

namespace Obratia.Managed.WebCamFramework
{
    /// <summary>
    /// The parameters must match what native code calls through the function pointer given to
    /// WebCamCreate.
    /// </summary>
    unsafe internal delegate Result WebCamFrameDelegate( WebCamFrameType frameType, CRtpFrame *frame );

    /// <summary>
    /// The kind of frame the native webcam client hands to the frame delegate.
    /// </summary>
    public enum WebCamFrameType
    {
        WebCamFrameVideo = 0,
        WebCamFrameAudio = 1,
        Data = 0,
        EndOfFile = 1,
    }
}
