/*
 * Subscribes to the engine's four streams and keeps every item in one list, so tests can ask for
 * items by type in arrival order or wait until one comes. Add pulses the list's monitor, which
 * WaitFor sleeps on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Obratia.Managed;
using Obratia.Managed.Net;
using Obratia.Managed.Pipeline;
using Obratia.Stubs;

namespace Obratia.Tests
{
	/// <summary>
	/// Keeps what an engine raises (states, events, errors, frames) in order, and waits for it.
	/// </summary>
	internal sealed class Recorder
	{
		private readonly List<object> items = new List<object>();

		public Recorder(PipelineEngine engine)
		{
			engine.StateChanged += state => Add(state);
			engine.SessionEvent += engineEvent => Add(engineEvent);
			engine.SessionError += error => Add(error);
			engine.FrameReceived += frame => { Add(frame); return Result.OK; };
		}

		private void Add(object item)
		{
			lock (items)
			{
				items.Add(item);
				Monitor.PulseAll(items);
			}
		}

		public List<T> All<T>()
		{
			lock (items)
				return items.OfType<T>().ToList();
		}

		public T WaitFor<T>(Func<T, bool> match = null)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			lock (items)
			{
				while (true)
				{
					// Items raised before the call count too, and the first match in arrival order
					// wins.
					T found = items.OfType<T>().FirstOrDefault(item => match == null || match(item));
					if (found != null)
						return found;
					TimeSpan left = end - DateTime.UtcNow;
					if (left <= TimeSpan.Zero)
						throw new TimeoutException("Nothing of " + typeof(T).Name + " came.");
					// Waits only for what is left of the ten seconds, so new items that don't
					// match don't restart the limit.
					Monitor.Wait(items, left);
				}
			}
		}

		public static unsafe CaptureDevice DeviceOf(PipelineEngine engine)
		{
			// The stub device is kept in Module1.Attached under the engine's native pointer cast
			// to int.
			return (CaptureDevice)Module1.Attached[(int)engine.Object];
		}

		public static PipelinePresentation Presentation(string host)
		{
			PipelinePresentation presentation = new PipelinePresentation();
			presentation.Host = host;
			return presentation;
		}
	}
}
