/*
 * Builds a presentation, a trigger engine on it, a meter, a manual trigger and metadata, and wires
 * console handlers for state, errors, clip events and frames. It then starts capture and arms the
 * trigger for a five-frame clip. The main thread waits on two events that the handlers set, each
 * for at most five seconds, so it goes on whether or not a clip closed or a PCM frame arrived. The
 * timecode and container checks at the end run after the using block has disposed every pipeline
 * object, and they need none of them.
 */
using System;
using System.Threading;
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Net;
using Obratia.Managed.Pipeline;

// Captures one clip from the capture device (the stand-in in stubs/) with a manual trigger, drives
// its deck, meters a received PCM audio frame, parses a timecode and checks container support.
class Program
{
	static void Main()
	{
		// The using blocks dispose in reverse order, so the engine goes before the presentation it
		// was built on.
		using (PipelinePresentation presentation = new PipelinePresentation())
		using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
		using (PipelineAudioMeter meter = new PipelineAudioMeter())
		using (PipelineManualTrigger trigger = new PipelineManualTrigger())
		using (PipelineMetadata metadata = new PipelineMetadata())
		{
			presentation.Host = "capture-device";
			presentation.TimeBase = PipelineClient.TimeBase.DeviceTimeCode;
			ManualResetEvent closed = new ManualResetEvent(false);
			ManualResetEvent metered = new ManualResetEvent(false);
			engine.StateChanged += state => Console.WriteLine("state: " + state);
			engine.SessionError += error => Console.WriteLine("error: " + error);
			engine.SessionEvent += e =>
			{
				using (e)
				{
					PipelineClipEvent clipEvent = e as PipelineClipEvent;
					// Progress events arrive as writer events and are skipped, which leaves only
					// the open and close codes of clip events.
					if (clipEvent == null || clipEvent is PipelineWriterEvent)
						return;
					PipelineClipEvent.EventCode code = (PipelineClipEvent.EventCode)clipEvent.Error;
					Console.WriteLine("clip event: " + code);
					if (code == PipelineClipEvent.EventCode.Close)
						closed.Set();
				}
			};
			engine.FrameReceived += frame =>
			{
				using (frame)
				{
					PipelinePcmAudioFrame pcm = frame as PipelinePcmAudioFrame;
					// WaitOne(0) only polls the event, so only the first PCM frame is metered;
					// later frames are disposed unread.
					if (pcm != null && !metered.WaitOne(0))
					{
						meter.MeterFrame(pcm);
						metered.Set();
					}
				}
				return Result.OK;
			};

			Console.WriteLine("start capture: " + engine.StartCapture());
			metadata.Title = "Example clip";
			metadata.Author = "Capture example";
			engine.AddTrigger(trigger);
			// Arms the trigger with no naming convention and a five-frame duration; frames can
			// reach its clip only once AddTrigger above has run.
			Console.WriteLine("trigger start: " + trigger.Start(null, 5, metadata));
			// The program goes on after five seconds even if no Close event came, so the clip
			// printed below may still be open or waiting.
			closed.WaitOne(5000);
			using (PipelineClip clip = trigger.Clip)
				Console.WriteLine("clip: " + clip.State + ", duration " + clip.Duration + " frames, id " + clip.Identifier.ToGuid());

			using (TimeCode position = new TimeCode(29.97, true))
			using (PipelineDeviceMessage play = PipelineDeviceMessage.Play())
			{
				// The semicolon is drop-frame notation, which matches the drop flag given to the
				// constructor.
				position.FromString("00:10:00;02");
				Console.WriteLine("deck play: " + engine.SendSonyDeviceCommand(play));
				using (PipelineDeviceMessage cueUp = PipelineDeviceMessage.CueUpWithData(position))
					Console.WriteLine("deck cue up to 00:10:00;02: " + engine.SendSonyDeviceCommand(cueUp));
			}

			metered.WaitOne(5000);
			using (PipelineAudioMeter.Levels average = new PipelineAudioMeter.Levels())
			using (PipelineAudioMeter.Levels peak = new PipelineAudioMeter.Levels())
			{
				meter.GetAudioLevels(average, peak);
				Console.WriteLine("audio levels: " + average.Channels + " channels");
			}
		}

		using (TimeCode timeCode = new TimeCode(29.97, true))
		{
			timeCode.FromString("01:00:00;00");
			Console.WriteLine("timecode 01:00:00;00 at 29.97 drop: frame " + timeCode.TotalFrames);
			// Drop-frame counting at 29.97 puts frame 17982 at exactly 00:10:00;00, and
			// 01:00:00;00 above at frame 107892.
			timeCode.FromFrames(17982);
			Console.WriteLine(string.Format("frame 17982: {0:00}:{1:00}:{2:00};{3:00}", timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames));
		}

		Console.WriteLine("QuickTime takes ProRes HQ 1080p at 25: " + PipelineMovContainer.ContainerSupportsVideo(
			VideoFormat.ProResHQ, PipelinePresentation.Horizontal.S1920, PipelinePresentation.Vertical.p1080, 25));
		Console.WriteLine("MXF OP-Atom takes stereo audio: " + PipelineMxfAtomContainer.ContainerSupportsAudio(AudioFormat.Int16Little, 2, 48000));
		Console.WriteLine("live records: " + Runtime.Instances);
	}
}
