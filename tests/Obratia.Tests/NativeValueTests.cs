/*
 * Checks TimeCode frame counting and parsing, the native record counter, and the String round
 * trip.
 */
using System;
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Pipeline;
using Xunit;

namespace Obratia.Tests
{
	public class NativeValueTests
	{
		[Fact]
		public void DropFrameTimeCodeCountsAsSmpte()
		{
			using (TimeCode timeCode = new TimeCode(29.97, true))
			{
				Assert.Equal(29.97, timeCode.FrameRate, 2);
				Assert.Equal(30, timeCode.Modulus);
				Assert.True(timeCode.IsDropFrame);
				timeCode.FromString("01:00:00;00");
				// Drop-frame skips labels ;00 and ;01 in each minute not divisible by ten, so an
				// hour holds 108000 − 2 × 54 = 107892 frames.
				Assert.Equal(107892, timeCode.TotalFrames);
				Assert.Equal(new byte[] { 1, 0, 0, 0 }, new[] { timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames });
				// Ten minutes hold 18000 − 9 × 2 = 17982 frames; frame 1800 follows minute 0, and
				// because labels ;00 and ;01 of minute 1 are skipped it reads 00:01:00;02.
				timeCode.FromFrames(17982);
				Assert.Equal(new byte[] { 0, 10, 0, 0 }, new[] { timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames });
				timeCode.FromFrames(1800);
				Assert.Equal(new byte[] { 0, 1, 0, 2 }, new[] { timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames });
			}
			using (TimeCode timeCode = new TimeCode(60000, 1001, 60, true))
			{
				// At 59.94 with modulus 60, four labels drop per minute, so frame 3600 reads
				// 00:01:00;04.
				timeCode.FromFrames(3600);
				Assert.Equal(new byte[] { 0, 1, 0, 4 }, new[] { timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames });
			}
		}

		[Fact]
		public void NonDropTimeCodeFollowsPlainDivision()
		{
			using (TimeCode timeCode = new TimeCode(25, false))
			{
				Assert.Equal(25.0, timeCode.FrameRate);
				Assert.False(timeCode.IsDropFrame);
				// 90061 = 90000 (one hour at 25) + 50 (two seconds) + 11.
				timeCode.FromFrames(90061);
				Assert.Equal(new byte[] { 1, 0, 2, 11 }, new[] { timeCode.Hours, timeCode.Minutes, timeCode.Seconds, timeCode.Frames });
				timeCode.FromString("00:01:00:00");
				Assert.Equal(1500, timeCode.TotalFrames);
			}
		}

		[Fact]
		public void ParsingWithAndWithoutSeparators()
		{
			using (TimeCode timeCode = new TimeCode(29.97, true))
			{
				timeCode.FromString("01000000", true);
				Assert.Equal(107892, timeCode.TotalFrames);
				timeCode.FromString("00:10:00;00", true);
				Assert.Equal(17982, timeCode.TotalFrames);
				// With the flag false the bare digits change nothing, and the value stays at 17982
				// from the line before.
				timeCode.FromString("01000000", false);
				Assert.Equal(17982, timeCode.TotalFrames);
				// Minute 61, frame 30 at modulus 30, and seven digits throw nothing and leave
				// 17982, as the last assertion shows.
				timeCode.FromString("00:61:00;00");
				timeCode.FromString("00:00:00;30");
				timeCode.FromString("0100000", true);
				Assert.Equal(17982, timeCode.TotalFrames);
			}
		}

		[Fact]
		public unsafe void RecordsComeFromBelowTwoGigabytesAndAreCounted()
		{
			// Collecting and finalizing first settles records left by earlier tests, so the count
			// moves only for this trigger.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			int before = Runtime.Instances;
			PipelineManualTrigger trigger = new PipelineManualTrigger();
			Assert.Equal(before + 1, Runtime.Instances);
			Assert.True((ulong)trigger.Object < 0x80000000UL);
			trigger.Dispose();
			// The second Dispose releases nothing more: the count drops by one only.
			trigger.Dispose();
			Assert.Equal(before, Runtime.Instances);
		}

		[Fact]
		public void StringsKeepTheirText()
		{
			// The umlaut checks that non-ASCII text survives the native round trip.
			using (Obratia.Managed.String text = Obratia.Managed.String.FromString("Bänd 7"))
				Assert.Equal("Bänd 7", text.ToString());
		}
	}
}
