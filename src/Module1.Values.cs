using System;
using System.Text;
using Obratia.Dib;
using Result = Obratia.Managed.Result;

/// <summary>
/// Native strings, byte arrays, GUIDs and timecodes.
/// </summary>
internal unsafe partial class Module1
{
	#region CString
	internal static CString* StringCreate(string value)
	{
		value = value ?? "";
		CString* s = ObjectCreate<CString>(ClassId.CString);
		byte[] ansi = Encoding.UTF8.GetBytes(value);
		byte* a = (byte*)@new((uint)ansi.Length + 1u);
		ansi.CopyTo(new Span<byte>(a, ansi.Length));
		char* w = (char*)@new(((uint)value.Length + 1u) * 2u);
		value.AsSpan().CopyTo(new Span<char>(w, value.Length));
		s->Length = value.Length;
		s->Ansi = (int)a;
		s->Wide = (int)w;
		return s;
	}

	internal static CString* StringCreate(sbyte* ansi)
	{
		return StringCreate(ansi == null ? null : new string(ansi));
	}

	internal static sbyte* StringGetSBytePointer(CString* s)
	{
		return (sbyte*)s->Ansi;
	}

	internal static char* StringGetCharPointer(CString* s)
	{
		return (char*)s->Wide;
	}

	internal static void StringDispose(CString* s)
	{
		delete((void*)s->Ansi);
		delete((void*)s->Wide);
		s->Ansi = s->Wide = 0;
	}

	/// <summary>
	/// The text of a native string slot, or null when the slot is empty.
	/// </summary>
	internal static string StringText(int slot)
	{
		return slot == 0 ? null : new string(StringGetCharPointer((CString*)slot));
	}

	/// <summary>
	/// Puts a new native string made from the ANSI text into the slot, releasing the old one.
	/// </summary>
	private static void SetStringSlot(int* slot, sbyte* text)
	{
		CString* s = StringCreate(text);
		HoldSlot(slot, (CObject*)s);
		ObjectDestroy((CObject*)s);
	}
	#endregion

	#region CByteArray
	internal static int ByteArrayGetLength(CByteArray* array)
	{
		return array->Length;
	}

	internal static byte* ByteArrayGetData(CByteArray* array)
	{
		return (byte*)array->Data;
	}
	#endregion

	#region CTimeCode
	internal static void TimeCodeSetFromParts(CTimeCode* t, long scale, long duration, int modulus, bool drop)
	{
		t->Scale = scale;
		t->Duration = duration;
		t->Modulus = modulus;
		t->Drop = drop;
		t->Frames = 0;
	}

	/// <summary>
	/// A fractional rate such as 29.97 is kept as 30000/1001, with 30 whole frames a second.
	/// </summary>
	internal static void TimeCodeSetFromSeconds(CTimeCode* t, double rate, bool drop)
	{
		int whole = (int)Math.Round(rate);
		if (Math.Abs(rate - whole) < 1e-6)
			TimeCodeSetFromParts(t, whole, 1, whole, drop);
		else
		{
			whole = (int)Math.Ceiling(rate);
			TimeCodeSetFromParts(t, whole * 1000L, 1001, whole, drop);
		}
	}

	internal static double TimeCodeGetSeconds(CTimeCode* t)
	{
		return (double)t->Scale / t->Duration;
	}

	internal static int TimeCodeGetFrames(CTimeCode* t)
	{
		return t->Modulus;
	}

	internal static bool TimeCodeIsDropFrame(CTimeCode* t)
	{
		return t->Drop;
	}

	internal static int TimeCodeGetTotalFrames(CTimeCode* t)
	{
		return t->Frames;
	}

	internal static void TimeCodeSetFrames(CTimeCode* t, int frames)
	{
		t->Frames = frames;
	}

	/// <summary>
	/// Frame numbers skipped at each minute not divisible by ten (SMPTE 12M): 2 at 29.97, 4 at
	/// 59.94, none without drop-frame.
	/// </summary>
	private static int DroppedPerMinute(CTimeCode* t)
	{
		return t->Drop && t->Modulus % 30 == 0 ? t->Modulus / 15 : 0;
	}

	/// <summary>
	/// The frame count as the display counts it, with the dropped frame numbers put back in.
	/// </summary>
	private static int DisplayedFrames(CTimeCode* t)
	{
		int n = t->Frames, drop = DroppedPerMinute(t), fps = t->Modulus;
		if (drop > 0)
		{
			int perTenMinutes = fps * 600 - 9 * drop, perMinute = fps * 60 - drop;
			int tens = n / perTenMinutes, rest = n % perTenMinutes;
			n += 9 * drop * tens + (rest > drop ? drop * ((rest - drop) / perMinute) : 0);
		}
		return n;
	}

	internal static byte TimeCodeGetHours(CTimeCode* t)
	{
		return (byte)(DisplayedFrames(t) / (t->Modulus * 3600) % 24);
	}

	internal static byte TimeCodeGetMinutes(CTimeCode* t)
	{
		return (byte)(DisplayedFrames(t) / (t->Modulus * 60) % 60);
	}

	internal static byte TimeCodeGetSecondsPart(CTimeCode* t)
	{
		return (byte)(DisplayedFrames(t) / t->Modulus % 60);
	}

	internal static byte TimeCodeGetFrameField(CTimeCode* t)
	{
		return (byte)(DisplayedFrames(t) % t->Modulus);
	}

	internal static void TimeCodeSetFields(CTimeCode* t, int hours, int minutes, int seconds, int frames)
	{
		int minutesTotal = hours * 60 + minutes;
		t->Frames = (minutesTotal * 60 + seconds) * t->Modulus + frames
			- DroppedPerMinute(t) * (minutesTotal - minutesTotal / 10);
	}

	internal static int TimeCodeParse(CTimeCode* t, sbyte* text)
	{
		return TimeCodeParseWithFlag(t, text, false);
	}

	/// <summary>
	/// Reads "hh:mm:ss:ff" (any of : ; . , between the fields) or, when separators are ignored,
	/// the eight digits alone. Bad text leaves the timecode as it was.
	/// </summary>
	internal static int TimeCodeParseWithFlag(CTimeCode* t, sbyte* text, bool ignoreSeparators)
	{
		if (text == null)
			return (int)Result.ARGUMENT_NULL;
		string value = new string(text).Trim();
		string[] parts;
		if (ignoreSeparators)
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in value)
				if (char.IsAsciiDigit(c))
					digits.Append(c);
			if (digits.Length != 8)
				return (int)Result.ARGUMENT_OUT_OF_RANGE;
			string d = digits.ToString();
			parts = new[] { d.Substring(0, 2), d.Substring(2, 2), d.Substring(4, 2), d.Substring(6, 2) };
		}
		else
			parts = value.Split(':', ';', '.', ',');
		int[] fields = new int[4];
		if (parts.Length != 4)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		for (int i = 0; i < 4; i++)
			if (parts[i].Length == 0 || parts[i].Length > 2 || !int.TryParse(parts[i], out fields[i]) || fields[i] < 0)
				return (int)Result.ARGUMENT_OUT_OF_RANGE;
		if (fields[1] > 59 || fields[2] > 59 || fields[3] >= t->Modulus)
			return (int)Result.ARGUMENT_OUT_OF_RANGE;
		TimeCodeSetFields(t, fields[0], fields[1], fields[2], fields[3]);
		return 0;
	}
	#endregion
}
