/*
 * Runs the Pipeline and WebCam frame clients against the stub host names: each test creates a
 * client, registers callbacks that release every frame, opens it, waits for a frame count, closes
 * it and destroys it.
 */
using System.Collections.Generic;
using System.Threading;
using Obratia.Managed;
using Obratia.Managed.PipelineFramework;
using Obratia.Managed.WebCamFramework;
using Xunit;

namespace Obratia.Tests
{
	public class FrameClientTests
	{
		[Fact]
		public void PipelineSendsVideoAndAudioUntilClosed()
		{
			// The callbacks run while the test thread spins, so the lists are only touched under a
			// lock.
			List<int> video = new List<int>(), audio = new List<int>();
			List<object> contexts = new List<object>();
			Pipeline pipeline = Pipeline.Create("capture-device", Pipeline.PipelineTimeBase.DeviceTimeCode, "context");
			pipeline.SetCallbacks(
				(context, frame) => { lock (video) { video.Add(frame.Length); contexts.Add(context); } frame.Release(); return Result.OK; },
				(context, frame) => { lock (audio) audio.Add(frame.Buffer == System.IntPtr.Zero ? 0 : frame.Length); frame.Release(); return Result.OK; });
			Assert.Equal(Result.OK, pipeline.Open());
			Assert.True(SpinWait.SpinUntil(() => { lock (audio) return audio.Count >= 3; }, 5000));
			Assert.Equal(Result.OK, pipeline.Close());
			// Counting after Close and again 100 ms later shows no video callback runs once Close
			// has returned.
			int seen;
			lock (video) seen = video.Count;
			Thread.Sleep(100);
			Assert.Equal(seen, video.Count);
			Assert.True(seen >= 3);
			Assert.All(video, length => Assert.Equal(256, length));
			Assert.All(contexts, context => Assert.Equal("context", context));
			// A null buffer counts as 0, so this also requires every audio frame to carry a
			// buffer.
			Assert.All(audio, length => Assert.True(length > 6000));
			pipeline.Destroy();
			// After Destroy, Open and Close give UNSPECIFIED_ERROR.
			Assert.Equal(Result.UNSPECIFIED_ERROR, pipeline.Open());
			Assert.Equal(Result.UNSPECIFIED_ERROR, pipeline.Close());
		}

		[Fact]
		public void WithoutAHostThereIsNoClient()
		{
			// An empty host or an unknown codec name gives null instead of a client.
			Assert.Null(Pipeline.Create("", Pipeline.PipelineTimeBase.Auto, null));
			Assert.Null(WebCam.Create("", "H264", null));
			Assert.Null(WebCam.Create("camera", "VP8", null));
		}

		[Fact]
		public void WebCamSendsFramesInItsPresentationsFormat()
		{
			List<WebCamFrame.WebCamVideoFormat> formats = new List<WebCamFrame.WebCamVideoFormat>();
			List<int> lengths = new List<int>();
			WebCam camera = WebCam.Create("camera", "H264", null);
			// No audio callback is given, and the camera still runs.
			camera.SetCallbacks((context, frame) => { lock (formats) { formats.Add(frame.VideoFormat); lengths.Add(frame.Length); } frame.Release(); return Result.OK; }, null);
			Assert.Equal(Result.OK, camera.Open());
			Assert.True(SpinWait.SpinUntil(() => { lock (formats) return formats.Count >= 2; }, 5000));
			Assert.Equal(Result.OK, camera.Close());
			// A second Close on a closed camera is INVALID_OPERATION.
			Assert.Equal(Result.INVALID_OPERATION, camera.Close());
			camera.Destroy();
			Assert.Equal(Result.UNSPECIFIED_ERROR, camera.Open());
			Assert.All(formats, seen => Assert.Equal(WebCamFrame.WebCamVideoFormat.H264, seen));
			Assert.All(lengths, length => Assert.True(length > 256));
		}
	}
}
