using UnityEngine;
using System.Text;

/// <summary>
/// Breaks text into lines for a TextMesh, which does not wrap on its own.
/// </summary>
public static class WordWrapper
{
	/// <summary>
	/// Most characters on one line of a product description.
	/// </summary>
	private const int LINE_LENGTH = 30;

	/// <summary>
	/// Starts a new line before a word that would pass LINE_LENGTH; existing line breaks stay and a
	/// longer word keeps a line to itself.
	/// </summary>
	public static string ApplySimpleWordWrap(string text)
	{
		StringBuilder result = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			if (i > 0)
			{
				result.Append('\n');
			}
			int lineLength = 0;
			foreach (string word in lines[i].Split(' '))
			{
				if (word.Length == 0)
				{
					continue;
				}
				if (lineLength > 0 && lineLength + 1 + word.Length > LINE_LENGTH)
				{
					result.Append('\n');
					lineLength = 0;
				}
				else if (lineLength > 0)
				{
					result.Append(' ');
					lineLength++;
				}
				result.Append(word);
				lineLength += word.Length;
			}
		}
		return result.ToString();
	}
}
