/*
 * Runs trigger engines on the stub capture device and checks the triggers, the clips they make and
 * the frames the engine hands on. Most tests attach a Recorder before starting capture, so every
 * state, clip event and frame is kept, then wait on it for the clip's Close event. Clip events
 * carry their code in Error. PipelineWriterEvent is a clip event that reports writing progress, so
 * tests filter it out when they look for opens and closes.
 */
using System.Linq;
using Obratia.Dib;
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Net;
using Obratia.Managed.Pipeline;
using Xunit;

namespace Obratia.Tests
{
	public class TriggerCaptureTests
	{
		[Fact]
		public unsafe void ManualTriggerCapturesAClipOfItsDuration()
		{
			using (PipelinePresentation presentation = Recorder.Presentation("capture-device"))
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
			using (PipelineManualTrigger trigger = new PipelineManualTrigger())
			using (PipelineMetadata metadata = new PipelineMetadata())
			{
				// The time base is set on the presentation before the engine starts capturing.
				presentation.TimeBase = PipelineClient.TimeBase.DeviceTimeCode;
				Recorder recorder = new Recorder(engine);
				metadata.Author = "Ann";
				metadata.Title = "Take 1";
				Assert.Equal(Result.OK, engine.StartCapture());
				Assert.Equal(Result.OK, engine.AddTrigger(trigger));
				Assert.Equal(1, engine.NumberOfTriggers);
				// A duration of 5 gives a clip that closes by itself after five frames.
				Assert.Equal(Result.OK, trigger.Start(null, 5, metadata));
				PipelineClipEvent closed = recorder.WaitFor<PipelineClipEvent>(e => !(e is PipelineWriterEvent) && (int)e.Error == (int)PipelineClipEvent.EventCode.Close);

				// Only Setup and Capture are raised; closing the clip doesn't change the engine
				// state.
				Assert.Equal(new[] { PipelineEngine.State.Setup, PipelineEngine.State.Capture }, recorder.All<PipelineEngine.State>());
				Assert.Equal(new[] { PipelineClipEvent.EventCode.Open, PipelineClipEvent.EventCode.Close },
					recorder.All<PipelineClipEvent>().Where(e => !(e is PipelineWriterEvent)).Select(e => (PipelineClipEvent.EventCode)(int)e.Error));
				// One writer event per frame, with progress k / 5: 0.2 after the first frame, 1.0
				// after the fifth.
				Assert.Equal(new[] { 0.2, 0.4, 0.6, 0.8, 1.0 }, recorder.All<PipelineWriterEvent>().Select(e => System.Math.Round(e.Progress, 3)));
				using (PipelineClip clip = trigger.Clip)
				{
					Assert.True(trigger.HasClip);
					Assert.Equal(PipelineClip.ClipState.Closed, clip.State);
					Assert.Equal(5, clip.Duration);
					// The clip read from the trigger equals the one carried by the Close event.
					Assert.Equal(clip, closed.Clip);
					Assert.Equal(1u, engine.NumberOfClips);
					using (PipelineMetadata kept = clip.Metadata)
					{
						// The metadata is copied into the clip's native fields and read back here
						// as text.
						Assert.Equal("Ann", Module1.StringText(kept.Object->Fields[(int)CPipelineMetadata.Field.Author]));
						Assert.Equal("Take 1", Module1.StringText(kept.Object->Fields[(int)CPipelineMetadata.Field.Title]));
					}
					using (PipelinePresentation clipPresentation = clip.Presentation)
						Assert.True(clipPresentation.Object == presentation.Object);
				}
				// Once the clip has closed, the trigger can be removed.
				Assert.Equal(Result.OK, engine.RemoveTrigger(trigger));
				Assert.Equal(0, engine.NumberOfTriggers);
			}
		}

		[Fact]
		public unsafe void ClipReadsBackTheFramesItHolds()
		{
			using (PipelinePresentation presentation = Recorder.Presentation("capture-device"))
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
			using (PipelineBreakTrigger trigger = new PipelineBreakTrigger())
			using (PipelineMetadata metadata = new PipelineMetadata())
			{
				Recorder recorder = new Recorder(engine);
				engine.AddTrigger(trigger);
				// A break trigger may be started before the engine captures; its clip still closes
				// after three frames.
				Assert.Equal(Result.OK, trigger.Start(null, 3, metadata));
				engine.StartCapture();
				recorder.WaitFor<PipelineClipEvent>(e => (int)e.Error == (int)PipelineClipEvent.EventCode.Close && !(e is PipelineWriterEvent));
				RtpVideoFrame video = recorder.WaitFor<RtpVideoFrame>();
				PipelinePcmAudioFrame audio = recorder.WaitFor<PipelinePcmAudioFrame>();
				PipelineAtomFrame atoms = recorder.WaitFor<PipelineAtomFrame>();
				using (PipelineClip clip = trigger.Clip)
				using (TimeCode start = new TimeCode(29.97, true))
				using (TimeCode second = new TimeCode(29.97, true))
				{
					start.FromString("00:00:10;00");
					// MediaStart 00:00:10;00 is frame 300, so the clip's frames are 300, 301 and
					// 302.
					clip.MediaStart = start;
					second.FromFrames(start.TotalFrames + 1);
					// Reading from the second frame leaves 3 − 1 = 2 frames, and each ReadMedia
					// takes one more.
					Assert.Equal(Result.OK, clip.BeginReading(second));
					Assert.Equal(2, clip.ReaderDuration);
					Assert.Equal(Result.OK, clip.ReadMedia(second, video, audio, atoms));
					Assert.Equal(1, clip.ReaderDuration);
					Assert.Equal(256, Module1.PipelineFrameGetLength((CRtpFrame*)video.Object));
					Assert.Equal(Result.OK, clip.EndReading(second));
					second.FromFrames(start.TotalFrames + 2);
					// ReadMedia still works after EndReading, and the video and atom frames it
					// fills carry the same time code.
					Assert.Equal(Result.OK, clip.ReadMedia(second, video, audio, atoms));
					Assert.Equal(((CRtpFrame*)video.Object)->TimeCode, ((CRtpFrame*)atoms.Object)->TimeCode);
					second.FromFrames(start.TotalFrames + 3);
					// Frame start + 3 lies past the clip's last frame and start − 1 before its
					// first, so both are out of range.
					Assert.Equal(Result.ARGUMENT_OUT_OF_RANGE, clip.ReadMedia(second, video, audio, atoms));
					second.FromFrames(start.TotalFrames - 1);
					Assert.Equal(Result.ARGUMENT_OUT_OF_RANGE, clip.BeginReading(second));
				}
			}
		}

		[Fact]
		public unsafe void EngineHandsOnEachKindOfFrame()
		{
			using (PipelinePresentation presentation = Recorder.Presentation("capture-device"))
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
			{
				Recorder recorder = new Recorder(engine);
				engine.StartCapture();
				Assert.Equal(Result.OK, engine.SendSonyDeviceCommand(PipelineDeviceMessage.Play()));
				recorder.WaitFor<RtpVideoFrame>();
				// PCM frames carry as many channels as the stub device declares.
				Assert.Equal(Obratia.Stubs.CaptureDevice.AudioChannels, ((CRtpFrame*)recorder.WaitFor<PipelinePcmAudioFrame>().Object)->Channels);
				recorder.WaitFor<PipelineAtomFrame>();
				recorder.WaitFor<PipelineSonyFrame>();
			}
		}

		[Fact]
		public void WithoutADeviceCaptureFailsWithASessionError()
		{
			using (PipelinePresentation presentation = new PipelinePresentation())
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
			{
				Recorder recorder = new Recorder(engine);
				// With no host there is no device: StartCapture returns UNSPECIFIED_ERROR, raises
				// the same value as a session error, and goes from Setup back to Idle.
				Assert.Equal(Result.UNSPECIFIED_ERROR, engine.StartCapture());
				Assert.Equal(Result.UNSPECIFIED_ERROR, recorder.WaitFor<Result>());
				Assert.Equal(new[] { PipelineEngine.State.Setup, PipelineEngine.State.Idle }, recorder.All<PipelineEngine.State>());
			}
		}

		[Fact]
		public void TriggersAnswerTheirDocumentedErrors()
		{
			using (PipelinePresentation presentation = Recorder.Presentation("capture-device"))
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(presentation))
			using (PipelineManualTrigger trigger = new PipelineManualTrigger())
			using (PipelineMetadata metadata = new PipelineMetadata())
			{
				// Stop before Start is BAD_ORDER_ERROR.
				Assert.Equal(Result.BAD_ORDER_ERROR, trigger.Stop());
				// A duration of 1 is out of range and one above Module1.MaximumClipFrames is
				// NOT_SUPPORTED, while 0 starts a clip that runs until Stop.
				Assert.Equal(Result.ARGUMENT_OUT_OF_RANGE, trigger.Start(null, 1, metadata));
				Assert.Equal(Result.NOT_SUPPORTED, trigger.Start(null, Module1.MaximumClipFrames + 1, metadata));
				Assert.False(trigger.HasClip);
				Assert.Equal(Result.OK, engine.AddTrigger(trigger));
				// A trigger can be added to an engine only once.
				Assert.Equal(Result.INVALID_OPERATION, engine.AddTrigger(trigger));
				Assert.Equal(Result.OK, trigger.Start(null, 0, metadata));
				// A running trigger can neither start again nor be removed from its engine.
				Assert.Equal(Result.INVALID_OPERATION, trigger.Start(null, 0, metadata));
				Assert.Equal(Result.INVALID_OPERATION, engine.RemoveTrigger(trigger));
				Assert.Equal(Result.OK, trigger.Stop());
				Assert.Equal(PipelineClip.ClipState.Closed, trigger.Clip.State);
				// Clear drops the closed clip, so HasClip turns false.
				trigger.Clear();
				Assert.False(trigger.HasClip);
				Assert.Equal(Result.OK, engine.ClearTriggers());
				Assert.Equal(0, engine.NumberOfTriggers);
			}
		}

		[Fact]
		public void ATriggerForgetsAnEngineThatLetItGo()
		{
			using (PipelinePresentation presentation = Recorder.Presentation("capture-device"))
			using (PipelineManualTrigger trigger = new PipelineManualTrigger())
			using (PipelineMetadata metadata = new PipelineMetadata())
			{
				PipelineTriggerEngine first = new PipelineTriggerEngine(presentation);
				Recorder firstRecorder = new Recorder(first);
				first.AddTrigger(trigger);
				Assert.Equal(Result.OK, trigger.Start(null, 0, metadata));
				first.StartCapture();
				firstRecorder.WaitFor<PipelineClipEvent>(e => (int)e.Error == (int)PipelineClipEvent.EventCode.Open);
				// The first engine is disposed while its clip is still open.
				first.Dispose();
				using (PipelineTriggerEngine second = new PipelineTriggerEngine(presentation))
				{
					Recorder recorder = new Recorder(second);
					// Stop still succeeds, and the second engine, which the trigger was never
					// added to, sees no clip event.
					Assert.Equal(Result.OK, trigger.Stop());
					Assert.Empty(recorder.All<PipelineClipEvent>());
				}
			}
		}

		[Fact]
		public void ClipsAreEqualByIdentifier()
		{
			using (PipelineManualTrigger first = new PipelineManualTrigger())
			using (PipelineManualTrigger second = new PipelineManualTrigger())
			using (PipelineMetadata metadata = new PipelineMetadata())
			{
				first.Start(null, 0, metadata);
				second.Start(null, 0, metadata);
				// Two Clip reads of one trigger compare equal and hash alike, so the set built
				// with one finds the other; clips of different triggers have different
				// identifiers.
				PipelineClip one = first.Clip, again = first.Clip, other = second.Clip;
				Assert.True(one.Equals(again));
				Assert.Contains(again, new System.Collections.Generic.HashSet<PipelineClip> { one });
				Assert.False(one.Equals(other));
				// Equals(null) gives false rather than throwing.
				Assert.False(one.Equals(null));
				Assert.NotEqual(one.Identifier.ToGuid(), other.Identifier.ToGuid());
			}
		}
	}
}
