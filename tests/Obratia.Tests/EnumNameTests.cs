/*
 * Checks that DibEnumConverter parses TimeBase display names or enum names in any letter case,
 * prints display names, and throws FormatException for other text.
 */
using System;
using Obratia.Managed.ComponentModel;
using Obratia.Managed.Pipeline;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obratia.Tests
{
	public class EnumNameTests
	{
		[Fact]
		public void ParsesAndPrintsTheDisplayNames()
		{
			Assert.Equal(PipelineClient.TimeBase.DeviceTimeCode, DibEnumConverter<PipelineClient.TimeBase>.Parse("RS-422 Device"));
			Assert.Equal(PipelineClient.TimeBase.InternalClock, DibEnumConverter<PipelineClient.TimeBase>.Parse("internalclock"));
			Assert.Equal("Pipeline Channel 1", DibEnumConverter<PipelineClient.TimeBase>.ToString(PipelineClient.TimeBase.ChannelOne));
			Assert.Equal("Auto", DibEnumConverter<PipelineClient.TimeBase>.ToString(PipelineClient.TimeBase.Auto));
			Assert.Throws<FormatException>(() => DibEnumConverter<PipelineClient.TimeBase>.Parse("Tape Deck"));
		}
	}
}
