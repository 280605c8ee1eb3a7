/*
 * Lists video formats by fixed integer values, with Unknown as zero. Each member has a value of
 * its own.
 */
namespace Obratia.Dib.Media
{
    public enum VideoFormat
    {
        Unknown   = 0,
        MPEG1     = 0x6D706567,
        MPEG2     = 0x6D797576,
        MJPEGA    = 0x6D6A7061,
        MJPEGB    = 0x6D6A7062,
        MPEG4     = 0x6D703476,
        H264      = 0x61766331,
        DVS25NTSC = 0x64766320,
        DVC25PAL  = 0x64766370,
        DVC25ProNTSC = 0x6476706E,
        DVC25ProPAL  = 0x64767070
    }
}
