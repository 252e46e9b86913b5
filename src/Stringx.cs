/*
 * Turns backslash escapes in a string into the characters they stand for, and copies all other
 * characters through unchanged.
 */
using UnityEngine;
public static class Stringx
{
	public static string InterpretEscapeStrings(this string s)
	{
		char[] chars = s.ToCharArray();
		// Escapes only ever shrink the text, so an output buffer the size of the input is enough.
		char[] trans = new char[chars.Length];
		bool seenBackslash = false;
		int i = 0;
		for (int j = 0; j < chars.Length; j++)
		{
			if (seenBackslash)
			{
				seenBackslash = false;
				switch (chars[j])
				{
				    case 'n':
				        trans[i] = '\n';
				        break;
				    case 't':
				        trans[i] = '\t';
				        break;
				    case '\\':
				        trans[i] = '\\';
				        break;
				    case '\'':
				        trans[i] = '\'';
				        break;
				    case '"':
				        trans[i] = '"';
				        break;
				    default:
				        // An unknown escape such as \q becomes a question mark.
				        trans[i] = '?';
				        break;
				}
				i++;
			}
			else if (chars[j] == '\\')
			{
				seenBackslash = true;
			}
			else
			{
				trans[i] = chars[j];
				i++;
			}
		}
		// Only the first i characters were written; a lone backslash at the very end is dropped.
		return new string(trans, 0, i);
	}
}
