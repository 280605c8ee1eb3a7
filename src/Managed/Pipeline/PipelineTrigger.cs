/*
 * Wraps a native pipeline trigger pointer. The public constructor adds a reference through the
 * base handle, and Dispose gives it back.
 */
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineTrigger : PipelineTriggerHandle
	{
		private void ReleaseManaged()
		{
		}

		public unsafe PipelineTrigger(CPipelineTrigger* trigger) : base(trigger)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseManaged();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
