/*
 * Wraps native pipeline writers. PipelineWriter forwards disposal to WriterHandle, which holds a
 * reference on the native writer. The MOV, MXF item, MXF atom and TIFO writers only cast their
 * typed pointers down to the base. These four subclasses add no members and inherit
 * PipelineWriter's Dispose.
 */
using System.Runtime.CompilerServices;
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
    public class PipelineWriter : WriterHandle
    {
        #region Constructors

        internal unsafe PipelineWriter(CPipelineWriter* pointer)
            : base(pointer)
        {
        }

        #endregion

        /// <summary>
        /// No state of its own; the finally always reaches the base, which drops the writer
        /// reference.
        /// </summary>
        protected override void Dispose(bool managed)
        {
            if (managed)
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

    public class PipelineMovWriter : PipelineWriter
    {
        internal unsafe PipelineMovWriter(CPipelineMovWriter* pointer)
            : base((CPipelineWriter*)pointer)
        {
        }
    }

    public class PipelineMxfItemWriter : PipelineWriter
    {
        internal unsafe PipelineMxfItemWriter(CPipelineMxfItemWriter* pointer)
            : base((CPipelineWriter*)pointer)
        {
        }
    }

    public class PipelineMxfAtomWriter : PipelineWriter
    {
        internal unsafe PipelineMxfAtomWriter(CPipelineMxfAtomWriter* pointer)
            : base((CPipelineWriter*)pointer)
        {
        }
    }

    public class PipelineTifoWriter : PipelineWriter
    {
        internal unsafe PipelineTifoWriter(CPipelineTifoWriter* pointer)
            : base((CPipelineWriter*)pointer)
        {
        }
    }
}
