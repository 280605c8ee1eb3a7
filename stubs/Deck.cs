// Stand-in for the RS-422 tape deck on the capture device's port (a device, not rebuilt). It answers
// the Sony 9-pin commands it knows with an acknowledge (10 01) or a time reply (74 04 ...), refuses
// the rest and anything sent while it is in local mode or has no tape (11 12 with the reason), keeps
// its transport state and tape position in frames, holds a tape for log and print sessions, and
// takes the edit that a print session presets.
using System;

namespace Obratia.Stubs
{
	internal sealed class Deck
	{
		public enum Transport { Stopped, Playing, Recording, FastForward, Rewind, Shuttle, Variable, Jog, Ejected }

		public const byte UndefinedCommand = 0x01;
		public const byte ChecksumError = 0x04;
		public const byte Refused = 0x80;

		private readonly object sync = new object();

		public Transport State { get; private set; } = Transport.Stopped;
		public int Position { get; private set; }
		public int Speed { get; private set; }
		public string Tape { get; set; } = "TAPE001";
		private bool local;
		private bool localChanged;

		/// <summary>
		/// The deck is under its own front panel's control, not the port's.
		/// </summary>
		public bool Local
		{
			get { return local; }
			set { lock (sync) { localChanged |= value != local; local = value; } }
		}

		/// <summary>
		/// Whether Local changed since the last call.
		/// </summary>
		public bool TakeLocalChange()
		{
			lock (sync)
			{
				bool changed = localChanged;
				localChanged = false;
				return changed;
			}
		}
		public bool RecordInhibit { get; set; }
		public int EditIn { get; private set; }
		public int EditOut { get; private set; }
		public byte EditMode { get; private set; }
		public byte EditFlags { get; private set; }
		public bool Previewing { get; private set; }

		private static byte Checksum(byte[] block, int length)
		{
			int sum = 0;
			for (int i = 0; i < length; i++)
				sum += block[i];
			return (byte)sum;
		}

		private static byte[] Block(params byte[] bytes)
		{
			byte[] block = new byte[bytes.Length + 1];
			bytes.CopyTo(block, 0);
			block[bytes.Length] = Checksum(bytes, bytes.Length);
			return block;
		}

		/// <summary>
		/// Runs one command block and gives the deck's reply block.
		/// </summary>
		public byte[] Execute(byte[] command)
		{
			lock (sync)
			{
				if (command.Length < 3 || (command[0] & 0x0F) != command.Length - 3 || Checksum(command, command.Length - 1) != command[command.Length - 1])
					return Refuse(ChecksumError);
				if (Local)
					return Refuse(Refused);
				int data = command[0] & 0x0F;
				int code = (command[0] & 0xF0) << 4 | command[1];
				if (code == 0x20F)
				{
					if (State == Transport.Ejected)
						return Refuse(Refused);
					State = Transport.Ejected;
					Tape = null;
					return Acknowledge();
				}
				if (code == 0x60C)
				{
					int position = Position;
					return Block(0x74, 0x04, Bcd(position % 30), Bcd(position / 30 % 60), Bcd(position / 1800 % 60), Bcd(position / 108000));
				}
				if (State == Transport.Ejected)
					return Refuse(Refused);
				switch (code)
				{
					case 0x200: return Move(Transport.Stopped, 0);
					case 0x201: return Move(Transport.Playing, 1);
					case 0x202: return RecordInhibit ? Refuse(Refused) : Move(Transport.Recording, 1);
					case 0x210: return Move(Transport.FastForward, 10);
					case 0x220: return Move(Transport.Rewind, -10);
					case 0x211: case 0x221: return data == 1 ? Move(Transport.Jog, Signed(code, command[2])) : Refuse(UndefinedCommand);
					case 0x212: case 0x222: return data == 1 ? Move(Transport.Variable, Signed(code, command[2])) : Refuse(UndefinedCommand);
					case 0x213: case 0x223: return data == 1 ? Move(Transport.Shuttle, Signed(code, command[2])) : Refuse(UndefinedCommand);
					case 0x231:
						if (data != 4)
							return Refuse(UndefinedCommand);
						Position = TimeFrom(command, 2);
						return Move(Transport.Stopped, 0);
					case 0x414:
					case 0x415:
						if (data != 4)
							return Refuse(UndefinedCommand);
						if (code == 0x414)
							EditIn = TimeFrom(command, 2);
						else
							EditOut = TimeFrom(command, 2);
						return Acknowledge();
					case 0x430:
						if (data != 2)
							return Refuse(UndefinedCommand);
						EditMode = command[2];
						EditFlags = command[3];
						return Acknowledge();
					case 0x240:
					case 0x242:
						if (code == 0x242 && RecordInhibit)
							return Refuse(Refused);
						Previewing = code == 0x240;
						Position = EditIn;
						return Move(Previewing ? Transport.Playing : Transport.Recording, 1);
				}
				return Refuse(UndefinedCommand);
			}
		}

		/// <summary>
		/// One frame period passes: the tape moves at the transport's speed, and an edit ends at its
		/// out point.
		/// </summary>
		public void Advance()
		{
			lock (sync)
			{
				if (State == Transport.Stopped || State == Transport.Ejected)
					return;
				Position = Math.Max(0, Position + Speed);
				if ((State == Transport.Recording || Previewing) && EditOut > EditIn && Position >= EditOut)
				{
					State = Transport.Stopped;
					Speed = 0;
					Previewing = false;
				}
			}
		}

		private byte[] Move(Transport state, int speed)
		{
			State = state;
			Speed = speed;
			return Acknowledge();
		}

		private static int Signed(int code, byte speed)
		{
			return (code & 0x0F0) == 0x020 ? -speed : speed;
		}

		private static byte[] Acknowledge()
		{
			return Block(0x10, 0x01);
		}

		private static byte[] Refuse(byte reason)
		{
			return Block(0x11, 0x12, reason);
		}

		private static byte Bcd(int value)
		{
			return (byte)(value / 10 << 4 | value % 10);
		}

		private static int FromBcd(byte value)
		{
			return (value >> 4) * 10 + (value & 0x0F);
		}

		private static int TimeFrom(byte[] block, int at)
		{
			return ((FromBcd(block[at + 3]) * 60 + FromBcd(block[at + 2])) * 60 + FromBcd(block[at + 1])) * 30 + FromBcd(block[at]);
		}
	}
}
