/*
 * Maps native return codes to names. Errors are negative, from -19016 to -19000, OK is 0 and
 * SFALSE is 1.
 */
namespace Obratia.Managed
{
	public enum Result
	{
		TYPE_MISMATCH = -19016,
		UNEXPECTED = -19015,
		TIMEOUT = -19014,
		/// <summary>
		/// No member has the value -19013, so a native code with that value casts to an unnamed
		/// Result.
		/// </summary>
		QUEUE_UNDERFLOW = -19012,
		QUEUE_OVERFLOW = -19011,
		INVALID_OPERATION = -19010,
		BAD_ORDER_ERROR = -19010,	// Really two names for the same thing
		BAD_VERSION_ERR = -19009,
		ARRAY_FULL = -19008,
		INDEX_OUT_OF_RANGE = -19007,
		NOT_SUPPORTED = -19006,
		NOT_IMPLEMENTED = -19005,
		ARGUMENT_NULL = -19004,
		ARGUMENT_OUT_OF_RANGE = -19003,
		OUT_OF_MEMORY = -19002,
		NULL_POINTER = -19001,
		UNSPECIFIED_ERROR = -19000,
		
		SFALSE = 1,
		OK = 0
	}
}
