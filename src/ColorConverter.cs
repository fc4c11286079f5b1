/*
 * Converts colours to and from hex text: writing clamps each channel to 0..1 and rounds it to a
 * byte, dropping alpha, while reading gives full alpha unless there are at least eight digits.
 */
using UnityEngine;
using System.Globalization;

/// <summary>Colours as hex "RRGGBB" (or "RRGGBBAA" when read), e.g. "FFFFFF" is white.</summary>
public static class ColorConverter
{
	public static string GetHexFromColor(Color color)
	{
		return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
	}

	public static Color GetColorFromHex(string hex)
	{
		float a = hex.Length >= 8 ? Channel(hex, 6) : 1f;
		return new Color(Channel(hex, 0), Channel(hex, 2), Channel(hex, 4), a);
	}

	private static int ToByte(float channel)
	{
		// Rounds to the nearest byte, e.g. 0.5 gives 127.5 + 0.5 = 128, written as "80".
		return (int)(Mathf.Max(0f, Mathf.Min(1f, channel)) * 255f + 0.5f);
	}

	private static float Channel(string hex, int at)
	{
		return int.Parse(hex.Substring(at, 2), NumberStyles.HexNumber) / 255f;
	}
}
