// Stand-in for the NGUI toolkit: text helpers (colour codes, printed size by a fixed glyph size).
using UnityEngine;

public static class NGUIText
{
	// Reads six hex digits "rrggbb" at offset; a bad code gives black.
	public static Color ParseColor(string text, int offset)
	{
		int v;
		if (text == null || offset < 0 || offset + 6 > text.Length ||
			!int.TryParse(text.Substring(offset, 6), System.Globalization.NumberStyles.HexNumber, null, out v))
			return Color.black;
		return new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f, 1f);
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		return CalculatePrintedSize(text, 20);
	}

	// Each character is counted one font size wide and each line one font size high.
	internal static Vector2 CalculatePrintedSize(string text, int size)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		int w = 0;
		foreach (string l in lines) if (l.Length > w) w = l.Length;
		return new Vector2(w * size, lines.Length * size);
	}
}
