/*
 * Drives the Sony 9-pin side of the engines against the stub deck that the stub capture device
 * carries. One test checks the bytes each PipelineDeviceMessage factory builds. The others start
 * an engine on the "capture-device" host, reach the deck through Recorder.DeviceOf, and check both
 * what the engine returns and what the deck then holds. The log tests depend on a SessionEvent
 * handler changing the tape event before the engine acts on it.
 */
using System.Linq;
using Obratia.Managed;
using Obratia.Managed.Media;
using Obratia.Managed.Pipeline;
using Obratia.Stubs;
using Xunit;

namespace Obratia.Tests
{
	public class DeckAndEngineTests
	{
		/// <summary>
		/// Copies the native message's Length bytes into a managed array so whole blocks compare
		/// with Assert.Equal.
		/// </summary>
		private static unsafe byte[] Bytes(PipelineDeviceMessage message)
		{
			byte[] bytes = new byte[message.Object->Length];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = message.Object->Bytes[i];
			return bytes;
		}

		[Fact]
		public void MessagesAreSonyCommandBlocks()
		{
			// The low nibble of the first byte counts the data bytes, and the last byte is the low
			// byte of the sum: 0x20 + 0x20 = 0x40 for rewind, and 0x21 + 0x11 + 0xFF = 0x131, kept
			// as 0x31, for jog.
			Assert.Equal(new byte[] { 0x20, 0x00, 0x20 }, Bytes(PipelineDeviceMessage.Stop()));
			Assert.Equal(new byte[] { 0x20, 0x01, 0x21 }, Bytes(PipelineDeviceMessage.Play()));
			Assert.Equal(new byte[] { 0x20, 0x20, 0x40 }, Bytes(PipelineDeviceMessage.Rewind()));
			Assert.Equal(new byte[] { 0x20, 0x10, 0x30 }, Bytes(PipelineDeviceMessage.FastForward()));
			// Reverse speeds use 0x21-0x23 with the magnitude as data, so -16 becomes 0x22 0x10,
			// and a jog of 1000 is capped at 0xFF.
			Assert.Equal(new byte[] { 0x21, 0x13, 0x20, 0x54 }, Bytes(PipelineDeviceMessage.Shuttle(32)));
			Assert.Equal(new byte[] { 0x21, 0x22, 0x10, 0x53 }, Bytes(PipelineDeviceMessage.Variable(-16)));
			Assert.Equal(new byte[] { 0x21, 0x11, 0xFF, 0x31 }, Bytes(PipelineDeviceMessage.Jog(1000)));
			using (TimeCode position = new TimeCode(29.97, true))
			{
				position.FromString("01:23:45;12");
				// Cue-up data is frames, seconds, minutes and hours in BCD, the reverse of reading
				// order.
				Assert.Equal(new byte[] { 0x24, 0x31, 0x12, 0x45, 0x23, 0x01, 0xD0 }, Bytes(PipelineDeviceMessage.CueUpWithData(position)));
			}
		}

		[Fact]
		public unsafe void DeckFollowsCommandsAndRefusesOthers()
		{
			// An engine with no capture session refuses deck commands with INVALID_OPERATION.
			using (PipelineNullEngine idle = new PipelineNullEngine(Recorder.Presentation("capture-device")))
				Assert.Equal(Result.INVALID_OPERATION, idle.SendSonyDeviceCommand(PipelineDeviceMessage.Play()));
			using (PipelineScheduleEngine engine = new PipelineScheduleEngine(Recorder.Presentation("capture-device")))
			using (TimeCode position = new TimeCode(30, false))
			{
				Recorder recorder = new Recorder(engine);
				Assert.Equal(Result.OK, engine.StartCapture());
				Assert.Equal(PipelineEngine.State.Capture, recorder.WaitFor<PipelineEngine.State>(s => s == PipelineEngine.State.Capture));
				Deck deck = Recorder.DeviceOf(engine).Deck;
				position.FromString("00:01:00:00");
				// One minute at 30 frames per second without drops: the deck turns 00 00 01 00
				// into 60 × 30 = 1800 frames.
				Assert.Equal(Result.OK, engine.SendSonyDeviceCommand(PipelineDeviceMessage.CueUpWithData(position)));
				Assert.Equal(1800, deck.Position);
				Assert.Equal(Result.OK, engine.SendSonyDeviceCommand(PipelineDeviceMessage.Shuttle(-8)));
				Assert.Equal(Deck.Transport.Shuttle, deck.State);
				Assert.Equal(-8, deck.Speed);
				Assert.Equal(Result.OK, engine.SendSonyDeviceCommand(PipelineDeviceMessage.Play()));
				Assert.Equal(Deck.Transport.Playing, deck.State);

				// The deck's undefined-command refusal comes back as NOT_SUPPORTED plus a failed
				// event with the Command reason.
				using (PipelineDeviceMessage unknown = new PipelineDeviceMessage(Module1.MessageCreate(Module1.SonyBlock(0x20, 0x99))))
					Assert.Equal(Result.NOT_SUPPORTED, engine.SendSonyDeviceCommand(unknown));
				Assert.Equal(PipelineDeviceFailedEvent.ReasonCode.Command, recorder.WaitFor<PipelineDeviceFailedEvent>().Reason);

				// Local makes the deck refuse everything; the engine raises a manual event for the
				// change, and the test waits for it before sending Stop.
				deck.Local = true;
				Assert.True(recorder.WaitFor<PipelineDeviceManualEvent>().Manual);
				Assert.Equal(Result.NOT_SUPPORTED, engine.SendSonyDeviceCommand(PipelineDeviceMessage.Stop()));
				recorder.WaitFor<PipelineDeviceLocalEvent>();
				// WaitFor returns the first match in arrival order, so the filter skips the
				// earlier Command failure.
				Assert.Equal(PipelineDeviceFailedEvent.ReasonCode.Local, recorder.WaitFor<PipelineDeviceFailedEvent>(e => e.Reason != PipelineDeviceFailedEvent.ReasonCode.Command).Reason);
				Assert.Equal(Deck.Transport.Playing, deck.State);

				// Dropping the connection gives a disconnected event and then the Reconnect state.
				Recorder.DeviceOf(engine).Connected = false;
				recorder.WaitFor<PipelineDeviceDisconnectedEvent>();
				recorder.WaitFor<PipelineEngine.State>(s => s == PipelineEngine.State.Reconnect);
			}
		}

		[Fact]
		public void LogEngineOffersTheTapeAndKeepsItsSettings()
		{
			using (PipelineLogEngine engine = new PipelineLogEngine(Recorder.Presentation("capture-device")))
			{
				// Postroll is held between 1 and 30: 45 reads back as 30, and 0 as 1.
				engine.Postroll = 45;
				Assert.Equal(30, engine.Postroll);
				engine.Postroll = 0;
				Assert.Equal(1, engine.Postroll);

				Recorder recorder = new Recorder(engine);
				// The Recorder holds this same tape event object, so it sees Accepted; the name
				// set here becomes the deck's Tape.
				engine.SessionEvent += e =>
				{
					PipelineLogDeviceTapeEvent tape = e as PipelineLogDeviceTapeEvent;
					if (tape != null)
					{
						tape.Name = "REEL 12";
						tape.Accepted = true;
					}
				};
				Assert.Equal(Result.OK, engine.StartCapture());
				Assert.True(recorder.WaitFor<PipelineLogDeviceTapeEvent>().Accepted);
				Assert.Equal("REEL 12", Recorder.DeviceOf(engine).Deck.Tape);
				Assert.Equal(Deck.Transport.Playing, Recorder.DeviceOf(engine).Deck.State);
				Assert.Equal(PipelineEngine.State.Capture, recorder.All<PipelineEngine.State>().Last());
			}
		}

		[Fact]
		public void LogEngineEjectsARejectedTape()
		{
			using (PipelineLogEngine engine = new PipelineLogEngine(Recorder.Presentation("capture-device")))
			{
				Recorder recorder = new Recorder(engine);
				engine.SessionEvent += e =>
				{
					PipelineLogDeviceTapeEvent tape = e as PipelineLogDeviceTapeEvent;
					// A rejected tape is ejected, with a tape-out event, and the engine falls back
					// to Idle.
					if (tape != null)
						tape.Rejected = true;
				};
				Assert.Equal(Result.OK, engine.StartCapture());
				Assert.True(recorder.WaitFor<PipelineLogDeviceTapeEvent>().Rejected);
				recorder.WaitFor<PipelineDeviceTapeOutEvent>();
				Assert.Equal(PipelineEngine.State.Idle, recorder.All<PipelineEngine.State>().Last());
			}
		}

		[Fact]
		public void PrintEngineGivesTheDeckItsEdit()
		{
			using (PipelinePrintEngine engine = new PipelinePrintEngine(Recorder.Presentation("capture-device")))
			using (TimeCode start = new TimeCode(30, false))
			using (TimeCode end = new TimeCode(30, false))
			{
				engine.EditMode = PipelineDeviceMessage.EditMode.InsertV12;
				engine.EditFlags = PipelineDeviceMessage.EditFlags.DigitalAudio1 | PipelineDeviceMessage.EditFlags.DigitalAudio2;
				// At 30 frames per second, 10 s and 20 s become the deck's edit points 300 and
				// 600.
				start.FromString("00:00:10:00");
				end.FromString("00:00:20:00");
				engine.StartTime = start;
				engine.EndTime = end;

				Recorder recorder = new Recorder(engine);
				// StartPrint presets the edit and starts a recording edit, not a preview, so the
				// deck is Recording.
				Assert.Equal(Result.OK, engine.StartPrint());
				Assert.Equal(PipelineEngine.State.Playout, recorder.All<PipelineEngine.State>().Last());
				Deck deck = Recorder.DeviceOf(engine).Deck;
				Assert.Equal(Deck.Transport.Recording, deck.State);
				Assert.Equal(300, deck.EditIn);
				Assert.Equal(600, deck.EditOut);
				// InsertV12 reaches the deck as the byte 'S', and the two digital audio flags
				// combine to 3.
				Assert.Equal((byte)'S', deck.EditMode);
				Assert.Equal(3, deck.EditFlags);
			}
		}

		[Fact]
		public void ControlledPlayoutEngineAnswersAsWritten()
		{
			using (PipelineControlledPlayoutEngine engine = new PipelineControlledPlayoutEngine(Recorder.Presentation("capture-device")))
			{
				// Every call answers NOT_IMPLEMENTED, even with a null station.
				Assert.Equal(Result.NOT_IMPLEMENTED, engine.AddStation(null));
				Assert.Equal(Result.NOT_IMPLEMENTED, engine.ClearStations());
				Assert.Equal(Result.NOT_IMPLEMENTED, engine.StartPlayout());
			}
		}
	}
}
