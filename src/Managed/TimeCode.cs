/*
 * A timecode object over a natively allocated CTimeCode. The value constructors allocate the
 * native struct themselves and fill it from a rate or from scale, duration and modulus, while the
 * pointer constructor adopts one supplied by the caller. TimeCodeHandle deletes whichever pointer
 * is held when the object is disposed. Properties and the From methods read or update that struct
 * in place through native calls.
 */
using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;

namespace Obratia.Managed {
namespace Media {

    /// <summary>
    /// Declared in the nested Media namespace, so its full name is Obratia.Managed.Media.TimeCode,
    /// separate from the TimeCode struct in ContainerVideoSample.
    /// </summary>
    public class TimeCode : TimeCodeHandle {

        #region Public Methods

        // created a TimeCode object with the given value
	    public unsafe TimeCode(Double rate, Boolean drop) {
            bool success = false;
            try
            {
                value = (CTimeCode*)Module1.@new((uint)sizeof(CTimeCode));
                Module1.TimeCodeSetFromSeconds(value, rate, drop);
                success = true;
            }
            finally
            {
                // If filling the new struct throws, Dispose(true) deletes it so the allocation is
                // not lost.
                if (!success){ this.Dispose(true); }
            }
        }

	    /// <summary>
	    /// Uses the same allocate-then-fill steps as the rate constructor, filled from scale,
	    /// duration, modulus and the drop flag instead.
	    /// </summary>
	    public unsafe TimeCode(long scale, long duration, int modulus, bool drop) {
            bool success = false;
            try
            {
                value = (CTimeCode*)Module1.@new((uint)sizeof(CTimeCode));
                Module1.TimeCodeSetFromParts(value, scale, duration, modulus, drop);
                success = true;
            }
            finally
            {
                if (!success){ this.Dispose(true); }
            }
        }

        // for internal use only
        public unsafe TimeCode(CTimeCode* value) : base(value) { }

        /// <summary>
        /// Leaves the native pointer null, so the properties and From methods then pass null to the
        /// native calls.
        /// </summary>
        public TimeCode() { }


        #endregion

        #region IDisposable Members

	    private void Dispose() {
	    }

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                try { Dispose(); } finally { base.Dispose(true); }
            }
            else
            {
                base.Dispose(false);
            }

        }
        #endregion

        #region Public Properties
        public unsafe Double FrameRate
        {
            get{ return Module1.TimeCodeGetSeconds(value); }
        }

        public unsafe int Modulus
        {
            get { return Module1.TimeCodeGetFrames(value); }
        }

        public unsafe Boolean IsDropFrame
        {
            get { return Module1.TimeCodeIsDropFrame(value); }
        }

        public unsafe Byte Hours {
            get { return Module1.TimeCodeGetHours(value); }
        }

        public unsafe Byte Minutes
        {
            get { return Module1.TimeCodeGetMinutes(value); }
        }

        public unsafe Byte Seconds
        {
            get { return Module1.TimeCodeGetSecondsPart(value); }
        }

        public unsafe Byte Frames
        {
            get { return Module1.TimeCodeGetFrameField(value); }
        }
        public unsafe int TotalFrames
        {
            get { return Module1.TimeCodeGetTotalFrames(value); }
        }
        #endregion

        #region Public Methods
        public unsafe void FromFrames(int frames)
        {
            // Updates the held struct in place rather than creating a new TimeCode.
            Module1.TimeCodeSetFrames(value, frames);
        }

        public unsafe void FromString(string value, Boolean ignoreSeparators)
        {
            // String here resolves to Obratia.Managed.String, not System.String.
            String val = String.FromString(value);
            // With ignoreSeparators, the flagged parse call is used; the overload below calls the
            // plain parse without a flag.
            Module1.TimeCodeParseWithFlag(this.value, Module1.StringGetSBytePointer(val.Object), ignoreSeparators);
        }

        public unsafe void FromString(string value)
        {
            String val = String.FromString(value);
            Module1.TimeCodeParse(this.value, Module1.StringGetSBytePointer(val.Object));
        }

        #endregion
    }
}

}
