/*
 * Checks the media helpers against frames from a trigger engine on the stub capture device, and
 * against fixed format tables. The meter test measures the first PCM frame the engine raises, and
 * the atom test reads the first atom frame. The QuickTime presentation test shows that rejected
 * settings leave the accepted ones in place, and what the presentation derives from them. The
 * container test probes each container's video and audio acceptance case by case.
 */
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Pipeline;
using Xunit;

namespace Obratia.Tests
{
	public class MediaTests
	{
		[Fact]
		public unsafe void MeterMeasuresTheTestTone()
		{
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(Recorder.Presentation("capture-device")))
			using (PipelineAudioMeter meter = new PipelineAudioMeter())
			using (PipelineAudioMeter.Levels average = new PipelineAudioMeter.Levels())
			using (PipelineAudioMeter.Levels peak = new PipelineAudioMeter.Levels())
			{
				Recorder recorder = new Recorder(engine);
				engine.StartCapture();
				Assert.Equal(Result.OK, meter.MeterFrame(recorder.WaitFor<PipelinePcmAudioFrame>()));
				// Either output may be null, so each call fills just one Levels.
				meter.GetAudioLevels(average, null);
				meter.GetAudioLevels(null, peak);
				Assert.Equal(2, average.Channels);
				Assert.Equal(2, peak.Channels);
				for (int channel = 0; channel < 2; channel++)
				{
					// Levels are in decibels, checked to one decimal; a peak of -20 and an average
					// of -23 sit 3 dB apart, as for a sine wave, whose RMS is the peak divided by
					// √2.
					Assert.Equal(-20.0, peak.Value->Values[channel], 1);
					Assert.Equal(-23.0, average.Value->Values[channel], 1);
				}
				// Slots past the channel count hold float.MinValue.
				Assert.Equal(float.MinValue, peak.Value->Values[2]);
				// A video frame's native object wrapped as an RtpAudioFrame is refused with
				// NOT_SUPPORTED.
				Assert.Equal(Result.NOT_SUPPORTED, meter.MeterFrame(new Obratia.Managed.Net.RtpAudioFrame((Obratia.Dib.CRtpAudioFrame*)recorder.WaitFor<Obratia.Managed.Net.RtpVideoFrame>().Object)));
			}
		}

		[Fact]
		public unsafe void AtomFramesHoldTheirAtoms()
		{
			using (PipelineTriggerEngine engine = new PipelineTriggerEngine(Recorder.Presentation("capture-device")))
			{
				Recorder recorder = new Recorder(engine);
				engine.StartCapture();
				PipelineAtomFrame frame = recorder.WaitFor<PipelineAtomFrame>();
				// GetAtom gives a wrapper even for a type the frame lacks: the VITC wrapper's
				// Object is null, and the Sony atom comes back as a plain DefaultAtom.
				using (Atom time = frame.GetAtom(AtomType.Time))
				using (Atom sony = frame.GetAtom(AtomType.Sony))
				using (Atom vitc = frame.GetAtom(AtomType.Vitc))
				{
					Assert.Equal((uint)AtomType.Time, time.Object->Type);
					Assert.IsType<DefaultAtom>(sony);
					Assert.Equal((uint)AtomType.Sony, sony.Object->Type);
					Assert.True(vitc.Object == null);
				}
			}
		}

		[Fact]
		public void QuickTimePresentationKeepsOnlyWhatItTakes()
		{
			using (PipelineQuickTimePresentation presentation = new PipelineQuickTimePresentation())
			{
				Assert.Equal(Result.OK, presentation.SetFormat(VideoFormat.DVCProHD1080i50));
				Assert.Equal(Result.OK, presentation.SetFrameRate(25));
				// Rejected values answer ARGUMENT_OUT_OF_RANGE and leave DVCProHD 1080i50 at 25
				// fps in place, as the reads below show.
				Assert.Equal(Result.ARGUMENT_OUT_OF_RANGE, presentation.SetFormat(VideoFormat.H264));
				Assert.Equal(Result.ARGUMENT_OUT_OF_RANGE, presentation.SetFrameRate(23.98));
				using (PipelineQuickTimePresentation.VideoFormat video = presentation.Video)
				{
					// The size, category and quality name are derived from the accepted codec,
					// since only codec and rate were set.
					Assert.Equal(VideoFormat.DVCProHD1080i50, video.codec);
					Assert.Equal(25.0, video.rate);
					Assert.Equal(PipelinePresentation.Horizontal.S1920, video.horizontal);
					Assert.Equal(PipelinePresentation.Vertical.i1080, video.vertical);
					Assert.Equal(PipelineQuickTimePresentation.VideoCategory.DVCProHD, video.category);
					Assert.Equal("DVCProHD1080i50", video.quality);
				}
				using (PipelineQuickTimePresentation.AudioFormat audio = presentation.Audio)
				{
					// Audio was never set, so these are the presentation's defaults: 16-bit
					// little-endian PCM, two channels at 48 kHz.
					Assert.Equal(AudioFormat.Int16Little, audio.codec);
					Assert.Equal(2, audio.channels);
					Assert.Equal(48000, audio.rate);
					Assert.Equal(PipelineQuickTimePresentation.AudioCategory.PCM, audio.category);
					Assert.Equal("16-bit", audio.quality);
				}
			}
		}

		[Fact]
		public void ContainersTakeTheirOwnFormats()
		{
			PipelinePresentation.Horizontal hd = PipelinePresentation.Horizontal.S1920;
			// The rate must match exactly: ProResHQ passes at 23.976 but fails at 23.98.
			Assert.True(PipelineMovContainer.ContainerSupportsVideo(VideoFormat.ProResHQ, hd, PipelinePresentation.Vertical.p1080, 23.976));
			Assert.False(PipelineMovContainer.ContainerSupportsVideo(VideoFormat.H264, hd, PipelinePresentation.Vertical.p1080, 25));
			Assert.False(PipelineMovContainer.ContainerSupportsVideo(VideoFormat.ProResHQ, hd, PipelinePresentation.Vertical.p1080, 23.98));
			// IMX50PAL fails at 1920 × 1080, so the frame size is checked together with the codec.
			Assert.False(PipelineMovContainer.ContainerSupportsVideo(VideoFormat.IMX50PAL, hd, PipelinePresentation.Vertical.i1080, 25));
			// Sixteen channels of 24-bit big-endian at 44.1 kHz pass in MOV, while AC3 fails.
			Assert.True(PipelineMovContainer.ContainerSupportsAudio(AudioFormat.Int24Big, 16, 44100));
			Assert.False(PipelineMovContainer.ContainerSupportsAudio(AudioFormat.AC3, 2, 48000));

			Assert.True(PipelineTifoContainer.ContainerSupportsVideo(VideoFormat.MJPEGA, PipelinePresentation.Horizontal.A720, PipelinePresentation.Vertical.i486, 29.97));
			Assert.False(PipelineTifoContainer.ContainerSupportsVideo(VideoFormat.ProResProxy, hd, PipelinePresentation.Vertical.p1080, 25));
			// The TIFO container refuses 16-bit stereo at 44.1 kHz.
			Assert.False(PipelineTifoContainer.ContainerSupportsAudio(AudioFormat.Int16Little, 2, 44100));

			Assert.True(PipelineMxfItemContainer.ContainerSupportsVideo(VideoFormat.XDCAM4221080i50, hd, PipelinePresentation.Vertical.i1080, 25));
			Assert.False(PipelineMxfItemContainer.ContainerSupportsVideo(VideoFormat.ProResHQ, hd, PipelinePresentation.Vertical.p1080, 25));
			// MXF item audio passes eight channels and fails nine.
			Assert.True(PipelineMxfItemContainer.ContainerSupportsAudio(AudioFormat.Int24Little, 8, 48000));
			Assert.False(PipelineMxfItemContainer.ContainerSupportsAudio(AudioFormat.Int24Little, 9, 48000));

			Assert.True(PipelineMxfAtomContainer.ContainerSupportsVideo(VideoFormat.DNxHD8HQ, hd, PipelinePresentation.Vertical.p1080, 29.97));
			Assert.False(PipelineMxfAtomContainer.ContainerSupportsVideo(VideoFormat.XDCAM4221080i50, hd, PipelinePresentation.Vertical.i1080, 25));
			// MXF atom audio passes mono and fails stereo at the same format and rate.
			Assert.True(PipelineMxfAtomContainer.ContainerSupportsAudio(AudioFormat.Int16Little, 1, 48000));
			Assert.False(PipelineMxfAtomContainer.ContainerSupportsAudio(AudioFormat.Int16Little, 2, 48000));
		}
	}
}
