/*
 * Prepares Arabic text for display by sending each line, or each run of non-Latin words, to
 * ArabicFixerTool.FixLine. The option overloads write their flags into static fields on
 * ArabicFixerTool before fixing, so those settings carry over into later calls that do not set
 * them.
 */
using System;
using UnityEngine;

namespace ArabicSupport
{
	public class ArabicFixer
	{
		public static string Fix(string str)
		{
			return ArabicFixer.Fix(str, false, true);
		}

		public static string Fix(string str, bool rtl)
		{
			string result;
			if (rtl)
			{
				result = ArabicFixer.Fix(str);
			}
			else
			{
				string[] array = str.Split(new char[]
				{
					' '
				});
				string text = string.Empty;
				string text2 = string.Empty;
				foreach (string text3 in array)
				{
					// A word counts as left-to-right when its middle character, lowercased, is a
					// lowercase letter, so Latin words match and Arabic or digit-only words do
					// not; the pending run of other words is fixed as one string before it, and
					// every word gets a trailing space.
					if (text3.Length > 0 && char.IsLower(text3.ToLower()[text3.Length / 2]))
					{
						text = text + ArabicFixer.Fix(text2) + text3 + " ";
						text2 = string.Empty;
					}
					else
					{
						text2 = text2 + text3 + " ";
					}
				}
				if (text2 != string.Empty)
				{
					text += ArabicFixer.Fix(text2);
				}
				result = text;
			}
			return result;
		}

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			ArabicFixerTool.showTashkeel = showTashkeel;
			ArabicFixerTool.useHinduNumbers = useHinduNumbers;
			if (str.Contains("\n"))
			{
				// Bare newlines are normalized so the split below finds each break; every line is
				// then fixed separately and rejoined with Environment.NewLine.
				str = str.Replace("\n", Environment.NewLine);
			}
			string result;
			if (str.Contains(Environment.NewLine))
			{
				string[] separator = new string[]
				{
					Environment.NewLine
				};
				string[] array = str.Split(separator, StringSplitOptions.None);
				if (array.Length == 0)
				{
					result = ArabicFixerTool.FixLine(str);
				}
				else if (array.Length == 1)
				{
					result = ArabicFixerTool.FixLine(str);
				}
				else
				{
					string text = ArabicFixerTool.FixLine(array[0]);
					int num = 1;
					if (array.Length > 1)
					{
						while (num < array.Length)
						{
							text = text + Environment.NewLine + ArabicFixerTool.FixLine(array[num]);
							num++;
						}
					}
					result = text;
				}
			}
			else
			{
				result = ArabicFixerTool.FixLine(str);
			}
			return result;
		}

		public static string Fix(string str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers)
		{
			ArabicFixerTool.combineTashkeel = combineTashkeel;
			return ArabicFixer.Fix(str, showTashkeel, useHinduNumbers);
		}
	}
}
