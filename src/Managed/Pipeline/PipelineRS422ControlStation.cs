/*
 * Wraps an unmanaged station pointer and passes both construction and disposal to
 * PipelineControlStation.
 */
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineRS422ControlStation: PipelineControlStation
	{
		internal unsafe PipelineRS422ControlStation(CPipelineControlStation* pStation) : base(pStation) { }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					// Base disposal sits in finally so it still runs when the try block throws.
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}
}
