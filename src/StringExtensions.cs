using UnityEngine;

public static class StringExtensions
{
	#region Colors

	/// <summary>
	/// Colors the text in the specified hex8Digits.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="hex8Digits">Hex8 digits.</param>
	public static string Colored (this string text, int hex8Digits)
	{
		// The int is written as eight hex digits to match the hex colour tag.
		return COLOR_START + hex8Digits.ToString ("x8") + COLOR_MID + text + COLOR_END;
	}

	/// <summary>
	/// Greens the text.
	/// </summary>
	/// <returns>The green.</returns>
	/// <param name="text">Text.</param>
	public static string Green (this string text)
	{
		return COLOR_GREEN + text + COLOR_END;
	}

	/// <summary>
	/// Oranges the text.
	/// </summary>
	/// <returns>The orange.</returns>
	/// <param name="text">Text.</param>
	public static string Orange (this string text)
	{
		return COLOR_ORANGE + text + COLOR_END;
	}

	/// <summary>
	/// Blues the text.
	/// </summary>
	/// <returns>The blue.</returns>
	/// <param name="text">Text.</param>
	public static string Blue (this string text)
	{
		return COLOR_BLUE + text + COLOR_END;
	}

	/// <summary>
	/// Reds the text.
	/// </summary>
	/// <returns>The red.</returns>
	/// <param name="text">Text.</param>
	public static string Red (this string text)
	{
		return COLOR_RED + text + COLOR_END;
	}

	/// <summary>
	/// Yellows the text.
	/// </summary>
	/// <returns>The yellow.</returns>
	/// <param name="text">Text.</param>
	public static string Yellow (this string text)
	{
		return COLOR_YELLOW + text + COLOR_END;
	}

	/// <summary>
	/// Magentas the text.
	/// </summary>
	/// <returns>The magenta.</returns>
	/// <param name="text">Text.</param>
	public static string Magenta (this string text)
	{
		return COLOR_MAGENTA + text + COLOR_END;
	}

	/// <summary>
	/// Greys the text.
	/// </summary>
	/// <returns>The grey.</returns>
	/// <param name="text">Text.</param>
	public static string Grey (this string text)
	{
		return COLOR_GREY + text + COLOR_END;
	}

	/// <summary>
	/// Lights the blue.
	/// </summary>
	/// <returns>The blue.</returns>
	/// <param name="text">Text.</param>
	public static string LightBlue (this string text)
	{
		return COLOR_LIGHTBLUE + text + COLOR_END;
	}

	/// <summary>
	/// Navys the text.
	/// </summary>
	/// <returns>The navy.</returns>
	/// <param name="text">Text.</param>
	public static string Navy (this string text)
	{
		return COLOR_NAVY + text + COLOR_END;
	}

	/// <summary>
	/// Teals the text.
	/// </summary>
	/// <returns>The teal.</returns>
	/// <param name="text">Text.</param>
	public static string Teal (this string text)
	{
		return COLOR_TEAL + text + COLOR_END;
	}

	/// <summary>
	/// Blacks the text.
	/// </summary>
	/// <returns>The black.</returns>
	/// <param name="text">Text.</param>
	public static string Black (this string text)
	{
		return COLOR_BLACK + text + COLOR_END;
	}

	/// <summary>
	/// Bolds the text.
	/// </summary>
	/// <returns>The bold.</returns>
	/// <param name="text">Text.</param>
	public static string Bold (this string text)
	{
		return BOLD_START + text + BOLD_END;
	}

	/// <summary>
	/// Italic the specified text.
	/// </summary>
	/// <param name="text">Text.</param>
	public static string Italic (this string text)
	{
		return ITALIC_START + text + ITALIC_END;
	}

	/// <summary>
	/// Sizes the specified text.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="size">Size.</param>
	public static string Italic (this string text, int size)
	{
		return SIZE_START + size + SIZE_MIDDLE + text + SIZE_END;
	}

	private const string COLOR_START = "<color=#";
	private const string COLOR_MID = ">";

	/// <summary>
	/// All colours carry full alpha ff.
	/// </summary>
	private const string COLOR_GREEN = "<color=#008000ff>";
	private const string COLOR_ORANGE = "<color=#ffa500ff>";
	private const string COLOR_BLUE = "<color=#0000ffff>";
	private const string COLOR_RED = "<color=#ff0000ff>";
	private const string COLOR_YELLOW = "<color=#ffff00ff>";
	private const string COLOR_MAGENTA = "<color=#ff00ffff>";
	private const string COLOR_GREY = "<color=#808080ff>";
	private const string COLOR_LIGHTBLUE = "<color=#add8e6ff>";
	private const string COLOR_NAVY = "<color=#000080ff>";
	private const string COLOR_TEAL = "<color=#008080ff>";
	private const string COLOR_BLACK = "<color=#000000ff>";
	private const string COLOR_END = "</color>";

	private const string BOLD_START = "<b>";
	private const string BOLD_END = "</b>";

	private const string ITALIC_START = "<i>";
	private const string ITALIC_END = "</i>";

	private const string SIZE_START = "<size=";
	private const string SIZE_MIDDLE = ">";
	private const string SIZE_END = "</size>";

	#endregion
}
