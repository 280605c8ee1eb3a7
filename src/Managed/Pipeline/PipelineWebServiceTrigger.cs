using System;
using System.Xml.Serialization;

using Obratia.Managed.Media;
using Obratia.Managed.ComponentModel;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This manual trigger is equivalent to a <c>CPipelineWebServiceTrigger</c>.
    /// </summary>
    public class PipelineWebServiceTrigger : PipelineTrigger
    {
        #region Internal
        /// <summary>
        /// Internal use-only constructor
        /// </summary>
        /// <param name="internal">the pointer to the unmanaged pipeline trigger instance</param>
        internal unsafe PipelineWebServiceTrigger(Dib.CPipelineWebServiceTrigger* @internal)
            : base((Dib.CPipelineTrigger*)@internal) { }

        internal unsafe new Dib.CPipelineWebServiceTrigger* Object
        {
            get
            {
                // The cast is sound only because the constructor received a
                // CPipelineWebServiceTrigger.
                return (Dib.CPipelineWebServiceTrigger*)((PipelineTrigger)this).Object;
            }
        }
        #endregion
    }
}
