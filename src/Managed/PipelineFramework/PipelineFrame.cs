/*
 * Wraps a native frame passed to a pipeline callback and reads its buffer address and length until
 * Release returns the frame to native code. After Release, or for a null frame, Buffer reads
 * IntPtr.Zero and Length reads 0.
 */
using System;
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed.PipelineFramework
{
    public class PipelineFrame
    {
        unsafe private CRtpFrame* pipelineFrame;

        unsafe internal PipelineFrame( CRtpFrame* frame )
		{
			pipelineFrame = frame;
		}

        unsafe public IntPtr Buffer
        {
			get { if( pipelineFrame == null ) return IntPtr.Zero; else return (IntPtr) Module1.PipelineFrameGetBuffer(pipelineFrame); }
        }
        
        unsafe public Int32 Length
        {
            get { if( pipelineFrame == null ) return 0; else return Module1.PipelineFrameGetLength(pipelineFrame); }

        }

        unsafe public void Release()
        {
			if( pipelineFrame != null )
				Module1.PipelineFrameRelease(pipelineFrame);
            // Nulling the pointer makes a repeated Release do nothing.
            pipelineFrame = null;
        }
    }
}
