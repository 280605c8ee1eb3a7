/*
 * Status codes cast from native return values: OK is zero, SFALSE is one, and the rest count down
 * from -19000. BAD_ORDER_ERROR and INVALID_OPERATION share -19010, so they compare equal.
 */
namespace Obratia.Dib
{
    public enum Result
    {
        SFALSE = 1,
        OK = 0,
        UNSPECIFIED_ERROR = -19000,
        NULL_POINTER = -19001,
        OUT_OF_MEMORY = -19002,
        ARGUMENT_OUT_OF_RANGE = -19003,
        ARGUMENT_NULL = -19004,
        NOT_IMPLEMENTED = -19005,
        NOT_SUPPORTED = -19006,
        INDEX_OUT_OF_RANGE = -19007,
        ARRAY_FULL = -19008,
        BAD_VERSION_ERR = -19009,
        BAD_ORDER_ERROR = -19010,
        INVALID_OPERATION = -19010,
        QUEUE_OVERFLOW = -19011,
        QUEUE_UNDERFLOW = -19012,
        TIMEOUT = -19014,
        UNEXPECTED = -19015,
        TYPE_MISMATCH = -19016
    }
}
