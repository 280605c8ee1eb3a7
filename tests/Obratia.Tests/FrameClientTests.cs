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
			List<int> video = new List<int>(), audio = new List<int>();
			Pipeline pipeline = Pipeline.Create("capture-device", Pipeline.PipelineTimeBase.DeviceTimeCode, "context");
			pipeline.SetCallbacks(
				(context, frame) => { lock (video) video.Add(frame.Length); Assert.Equal("context", context); frame.Release(); return Result.OK; },
				(context, frame) => { lock (audio) audio.Add(frame.Length); Assert.NotEqual(System.IntPtr.Zero, frame.Buffer); frame.Release(); return Result.OK; });
			Assert.Equal(Result.OK, pipeline.Open());
			SpinWait.SpinUntil(() => { lock (audio) return audio.Count >= 3; }, 5000);
			Assert.Equal(Result.OK, pipeline.Close());
			int seen;
			lock (video) seen = video.Count;
			Thread.Sleep(100);
			Assert.Equal(seen, video.Count);
			Assert.True(seen >= 3);
			Assert.All(video, length => Assert.Equal(256, length));
			Assert.All(audio, length => Assert.True(length > 6000));
			pipeline.Destroy();
			Assert.Equal(Result.UNSPECIFIED_ERROR, pipeline.Open());
			Assert.Equal(Result.UNSPECIFIED_ERROR, pipeline.Close());
		}

		[Fact]
		public void WithoutAHostThereIsNoClient()
		{
			Assert.Null(Pipeline.Create("", Pipeline.PipelineTimeBase.Auto, null));
			Assert.Null(WebCam.Create("", "H264", null));
			Assert.Null(WebCam.Create("camera", "VP8", null));
		}

		[Fact]
		public void WebCamSendsFramesInItsPresentationsFormat()
		{
			foreach (WebCamFrame.WebCamVideoFormat format in new[] { WebCamFrame.WebCamVideoFormat.H264, WebCamFrame.WebCamVideoFormat.MPEG4 })
			{
				List<WebCamFrame.WebCamVideoFormat> formats = new List<WebCamFrame.WebCamVideoFormat>();
				WebCam camera = WebCam.Create("camera", format.ToString(), null);
				camera.SetCallbacks((context, frame) => { lock (formats) formats.Add(frame.VideoFormat); Assert.True(frame.Length > 256); frame.Release(); return Result.OK; }, null);
				Assert.Equal(Result.OK, camera.Open());
				SpinWait.SpinUntil(() => { lock (formats) return formats.Count >= 2; }, 5000);
				Assert.Equal(Result.OK, camera.Close());
				Assert.Equal(Result.INVALID_OPERATION, camera.Close());
				camera.Destroy();
				Assert.Equal(Result.UNSPECIFIED_ERROR, camera.Open());
				Assert.All(formats, seen => Assert.Equal(format, seen));
			}
		}
	}
}
