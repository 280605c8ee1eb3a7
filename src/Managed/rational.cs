/*
 * Plain numerator and denominator pairs at 16, 32 and 64-bit widths.
 */
using System;

namespace Obratia.Managed {

//
// Structures to represent various rational base types
//

public struct Rational16 {
	/// <summary>
	/// Fields are public and stored as given, with no reduction, sign handling or zero-denominator
	/// check, and a default instance is 0/0.
	/// </summary>
	public Int16 numerator;
	public Int16 denominator;

	public Rational16 (Int16 numerator, Int16 denominator) {
		this.numerator = numerator;
		this.denominator = denominator;
    }
}

public struct Rational32 {
	public Int32 numerator;
	public Int32 denominator;

	public Rational32 (Int32 numerator, Int32 denominator) {
		this.numerator = numerator;
		this.denominator = denominator;
    }
}

public struct Rational64 {
	public Int64 numerator;
	public Int64 denominator;

	public Rational64 (Int64 numerator, Int64 denominator) {
		this.numerator = numerator;
		this.denominator = denominator;
    }
}
}
