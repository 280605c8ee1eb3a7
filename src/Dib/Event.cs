/*
 * Wraps a native CEvent pointer as the managed event object that session handlers receive.
 */
namespace Obratia.Dib
{
	public class Event : gcEvent
	{		
		unsafe internal Event(CEvent* internalEvent) : base(internalEvent, false)
		{
		}

	}
}
