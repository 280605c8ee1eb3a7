// Stand-in for the network capture device that a presentation's Host names (a device, not rebuilt).
// In process, no sockets: any non-empty host answers, an empty host has no device. While a session is
// open, a background thread sends at the frame rate a video frame, a PCM audio frame of a fixed test
// tone (1 kHz at -20 dBFS, 2 channels, 48 kHz, 16-bit little-endian) and a timecode atom, and moves
// the deck on its RS-422 port along. Unplugged (Connected false), it says so once and stops sending.
using System;
using System.Threading;

namespace Obratia.Stubs
{
	internal enum DeviceFrameKind { Video, Audio, TimeCode, Disconnected }

	internal sealed class DeviceFrame
	{
		public DeviceFrameKind Kind;
		public byte[] Data;
		public int Number;
		public int Channels;
		public int Rate;
	}

	internal sealed class CaptureDevice
	{
		public const int AudioChannels = 2;
		public const int AudioRate = 48000;
		public const double ToneAmplitude = 0.1;

		private Thread thread;
		private volatile bool running;

		private CaptureDevice(string host)
		{
			Host = host;
		}

		public static CaptureDevice Connect(string host)
		{
			return string.IsNullOrEmpty(host) ? null : new CaptureDevice(host);
		}

		public string Host { get; }

		public Deck Deck { get; } = new Deck();

		public volatile bool Connected = true;

		/// <summary>
		/// Starts sending frames to the sink, one set per frame period, until Close.
		/// </summary>
		public void Open(double frameRate, Action<DeviceFrame> sink)
		{
			Close();
			running = true;
			thread = new Thread(() => Run(frameRate, sink)) { IsBackground = true, Name = "Capture device " + Host };
			thread.Start();
		}

		public void Close()
		{
			running = false;
			Thread current = thread;
			thread = null;
			if (current != null && current != Thread.CurrentThread)
				current.Join();
		}

		private void Run(double frameRate, Action<DeviceFrame> sink)
		{
			TimeSpan period = TimeSpan.FromSeconds(1.0 / frameRate);
			DateTime next = DateTime.UtcNow;
			long sample = 0;
			Action<DeviceFrame> send = frame => { if (running) sink(frame); };
			for (int number = 0; running; number++)
			{
				if (!Connected)
				{
					send(new DeviceFrame { Kind = DeviceFrameKind.Disconnected, Number = number });
					return;
				}
				int samples = (int)(AudioRate * (number + 1) / frameRate) - (int)(AudioRate * number / frameRate);
				send(new DeviceFrame { Kind = DeviceFrameKind.Video, Data = VideoPattern(number), Number = number });
				send(new DeviceFrame { Kind = DeviceFrameKind.Audio, Data = Tone(ref sample, samples), Number = number, Channels = AudioChannels, Rate = AudioRate });
				send(new DeviceFrame { Kind = DeviceFrameKind.TimeCode, Data = BitConverter.GetBytes(number), Number = number });
				Deck.Advance();
				next += period;
				TimeSpan wait = next - DateTime.UtcNow;
				if (wait > TimeSpan.Zero)
					Thread.Sleep(wait);
			}
		}

		private static byte[] VideoPattern(int number)
		{
			byte[] data = new byte[256];
			for (int i = 0; i < data.Length; i++)
				data[i] = (byte)(number + i);
			return data;
		}

		private static byte[] Tone(ref long sample, int samples)
		{
			byte[] data = new byte[samples * AudioChannels * 2];
			for (int i = 0; i < samples; i++, sample++)
			{
				short value = (short)Math.Round(ToneAmplitude * short.MaxValue * Math.Sin(2 * Math.PI * 1000 * sample / AudioRate));
				for (int channel = 0; channel < AudioChannels; channel++)
					BitConverter.TryWriteBytes(new Span<byte>(data, (i * AudioChannels + channel) * 2, 2), value);
			}
			return data;
		}
	}
}
