/*
 * Builds Unity colors from 0-255 channels or from hex text, and scores how similar two colors are.
 */
using System.Globalization;
using UnityEngine;

public static class ColorUtils
{
	public static Color Create(int r, int g, int b, int a = 255)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static string FormatColorString(string color)
	{
		return "#" + Digits(color);
	}

	private static string Digits(string color)
	{
		return color.Trim().TrimStart('#').ToUpperInvariant();
	}

	/// <summary>
	/// Outer whitespace and a leading '#' are stripped first: "#FF8000" gives 255, 128, 0 with
	/// alpha 255, about (1, 0.502, 0, 1), and fewer than six digits throws.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		string digits = Digits(hex);
		int r = int.Parse(digits.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(digits.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(digits.Substring(4, 2), NumberStyles.HexNumber);
		int a = digits.Length >= 8 ? int.Parse(digits.Substring(6, 2), NumberStyles.HexNumber) : 255;
		return Create(r, g, b, a);
	}

	public static float CalculateSimilarityNumber(Color left, Color right)
	{
		float dr = left.r - right.r;
		float dg = left.g - right.g;
		float db = left.b - right.b;
		// Alpha is ignored; black against white scores 0, and identical colors score 1.
		return 1f - Mathf.Sqrt(dr * dr + dg * dg + db * db) / Mathf.Sqrt(3f);
	}
}
