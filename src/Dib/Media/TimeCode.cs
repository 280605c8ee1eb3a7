namespace Obratia.Dib.Media
{
	/// <summary>
	/// Summary description for TimeCode.
	/// </summary>
	public class TimeCode : global::Obratia.Dib.Timecode
	{
		private void InitBlock()
		{
		}

		internal unsafe CTimeCode* Internal
		{
			get
			{
				// Reinterprets the base handle as a timecode pointer with no type check.
				return (CTimeCode*) base.Internal;
			}
		}

		/// <summary>
		/// Both paths only forward to the base, which owns the native handle release.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Exceptions are not permitted in this context, so we will not test for a bad handle
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
