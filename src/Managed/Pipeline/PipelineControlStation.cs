/*
 * Abstract base for control-station wrappers that adds no state; disposal and construction pass
 * straight through to ControlStationWrapper, which holds the native reference.
 */
using System.Xml.Serialization;

using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// A PipelineControlStation instance is equivalent to a
    /// <c>CPipelineControlStation</c> in rp188dib
    /// </summary>
    public abstract class PipelineControlStation : ControlStationWrapper
    {
        #region Destructor
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // Being in finally, the base release still runs if code later added to the
                    // empty try throws.
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The base adds its own reference to a non-null pStation, leaving the caller's reference
        /// to the caller.
        /// </summary>
        public unsafe PipelineControlStation(Obratia.Dib.CPipelineControlStation* pStation)
            : base(pStation) { }
        #endregion
    }
}
