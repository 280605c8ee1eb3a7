/*
 * Wraps an unmanaged clip-playing event pointer, storing it through the Event base and casting it
 * back on read.
 */
using System;

using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineClipPlayingEvent : Event
	{
		unsafe internal Dib.CPipelineClipPlayingEvent *Object 
		{
			get 
			{ 
				return (Dib.CPipelineClipPlayingEvent *) base.Object; 
			}
		}
		unsafe internal PipelineClipPlayingEvent(Dib.CPipelineClipPlayingEvent *unmanagedEvent)
			: base((Dib.CEvent *) unmanagedEvent) {}
	}
}
