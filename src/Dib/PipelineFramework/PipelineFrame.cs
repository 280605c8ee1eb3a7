/*
 * Holds a raw native frame pointer and exposes its buffer and length until Release frees the frame
 * and nulls the pointer. After that, or after a null construction, the buffer reads as IntPtr.Zero
 * and the length as 0.
 */
using System;

using Obratia.Dib.Media;
using Obratia.Dib.Net;

namespace Obratia.Dib.PipelineFramework
{
	public class PipelineFrame
	{
		private unsafe CRtpFrame* pipelineFrame;

		unsafe internal PipelineFrame(CRtpFrame* pipelineFrame) 
		{	
			this.pipelineFrame = pipelineFrame;	
		}

		public unsafe IntPtr Buffer
		{
			get
			{
				if (null == pipelineFrame) return IntPtr.Zero;
				
				return (IntPtr) NativeMethods.PipelineFrameGetBuffer(pipelineFrame);
			}
		}

		public unsafe int Length
		{
			get
			{
				if (null == pipelineFrame) return 0;
   
				return NativeMethods.PipelineFrameGetLength(pipelineFrame);
			}
		}

		public unsafe void Release()
		{
			// Nulling the pointer makes a second Release a no-op.
			if (null  != pipelineFrame) NativeMethods.PipelineFrameRelease(pipelineFrame);
			pipelineFrame = null;
		}
	}
}
