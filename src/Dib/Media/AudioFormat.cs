/*
 * Lists audio sample formats by fixed integer values, with Unknown as zero. The big- and
 * little-endian variants of the 16, 24 and 32-bit integer formats are separate members.
 */
using System;

namespace Obratia.Dib.Media
{
    public enum AudioFormat
    {
        Unknown     = 0,
        Int8        = 0x696E7438,
        UInt8       = 0x72617720,
        Int16Big    = 0x74776F73,
        Int16Little = 0x736F7774,
        Int24Big    = 0x696E3234,
        Int24Little = 0x34326E69,
        Int32Big    = 0x696E3332,
        Int32Little = 0x32336E69,
        Float       = 0x666C3332,
        Double      = 0x666C3634,
        DTS         = 0x64747320,
        DolbyE      = 0x646C6265,
        ADPCM       = 0x696D6134,
        AAC         = 0x6D703461,
        AC3         = 0x61633320
    }
}
