/*
 * Tests a message against the class's BlockGrammar setting, which holds either one regular
 * expression or several separated by '|'. Both the pattern and the message are first normalized by
 * chains of string replacements, and the pattern is then matched case-insensitively. The result is
 * a marker string for success or failure, followed by five named group values taken from the
 * match.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using btFy13pd5uf4WC4h18;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace QrDisplayPaymentGateway
{
	public partial class MainModule
	{
		/// <summary>
		/// For a '|' list, entries are tried in order, and the first successful match ends the
		/// search. If no entry matches, the result reflects the last entry processed. Example: with
		/// "A|  |B" where A fails and B matches, the result is the failure text for A, then "" for
		/// the blank entry, then the success text for B.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string checkRegexBlock(string grammarMsg)
		{
			string result = "";
			Match match = null;
			string[] array = null;
			// When BlockGrammar is null or empty, no matching is attempted and the initial "" is
			// returned.
			if (!string.IsNullOrEmpty(BlockGrammar))
			{
				if (Enumerable.Contains<char>(BlockGrammar, '|'))
				{
					// Empty pieces from a leading, trailing or doubled '|' are kept as array
					// entries and are handled by the blank check below.
					array = BlockGrammar.Split(new char[]
					{
						'|'
					});
					int i = 0;
					while (i <= array.Length - 1)
					{
						// A blank entry replaces whatever an earlier entry produced with "", so a
						// failure text from before it is discarded.
						if (array[i].ToString().Trim() == "")
						{
							result = "";
						}
						else
						{
							// Each entry goes through the same replacement chain as the
							// single-pattern branch below, so the two branches accept the same
							// grammar text. The first three replacements and the Trim also appear
							// in the message chain on the next line.
							string pattern = array[i].Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88848), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88854), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Trim().Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88860), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88866), kgbOBx7BanbFa22Hp9.ol99ukmDA(88890)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88926), kgbOBx7BanbFa22Hp9.ol99ukmDA(88940)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88966), kgbOBx7BanbFa22Hp9.ol99ukmDA(88980)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89006), kgbOBx7BanbFa22Hp9.ol99ukmDA(89022)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89076), kgbOBx7BanbFa22Hp9.ol99ukmDA(89098)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89110), kgbOBx7BanbFa22Hp9.ol99ukmDA(89134)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89194), kgbOBx7BanbFa22Hp9.ol99ukmDA(89220)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89280), kgbOBx7BanbFa22Hp9.ol99ukmDA(89312)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89386), kgbOBx7BanbFa22Hp9.ol99ukmDA(89406));
							// The message is reassigned inside the loop, so every later entry sees
							// the already-normalized message and the same three replacements are
							// applied to it again.
							grammarMsg = grammarMsg.Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88848), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88854), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Trim().Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88860), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924));
							// A pattern that is not a valid regular expression after the
							// replacements makes the Regex constructor throw, and nothing here
							// catches it.
							Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
							match = regex.Match(grammarMsg);
							if (match.Success)
							{
								result = "";
								result += kgbOBx7BanbFa22Hp9.ol99ukmDA(89460);
								// Each of the five fields is the separator value plus the trimmed
								// group text. The group text is empty when the pattern defines no
								// group by that name. AddObject with two string operands
								// concatenates them, and Conversions.ToString turns the object
								// result back into a string.
								result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89478)].Value.Trim()));
								result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89490)].Value.Trim()));
								result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89510)].Value.Trim()));
								result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89520)].Value.Trim()));
								result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89530)].Value.Trim()));
								// Leaving the loop here keeps this success text from being
								// overwritten by later entries.
								break;
							}
							// On a failed match every group's Value is empty, so the failure text
							// carries the failure marker plus five separators and nothing else.
							result = "";
							result += kgbOBx7BanbFa22Hp9.ol99ukmDA(89550);
							result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89478)].Value.Trim()));
							result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89490)].Value.Trim()));
							result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89510)].Value.Trim()));
							result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89520)].Value.Trim()));
							result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89530)].Value.Trim()));
						}
						i++;
					}
					// The list branch returns here, so the single-pattern code below runs only
					// when BlockGrammar contains no '|'.
					return result;
				}
				// Without a '|', the whole setting is treated as one pattern and normalized with
				// the same chain as the list entries.
				string pattern2 = BlockGrammar.Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88848), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88854), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Trim().Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88860), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88866), kgbOBx7BanbFa22Hp9.ol99ukmDA(88890)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88926), kgbOBx7BanbFa22Hp9.ol99ukmDA(88940)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88966), kgbOBx7BanbFa22Hp9.ol99ukmDA(88980)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89006), kgbOBx7BanbFa22Hp9.ol99ukmDA(89022)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89076), kgbOBx7BanbFa22Hp9.ol99ukmDA(89098)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89110), kgbOBx7BanbFa22Hp9.ol99ukmDA(89134)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89194), kgbOBx7BanbFa22Hp9.ol99ukmDA(89220)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89280), kgbOBx7BanbFa22Hp9.ol99ukmDA(89312)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(89386), kgbOBx7BanbFa22Hp9.ol99ukmDA(89406));
				grammarMsg = grammarMsg.Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88848), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88854), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924)).Trim().Replace(kgbOBx7BanbFa22Hp9.ol99ukmDA(88860), kgbOBx7BanbFa22Hp9.ol99ukmDA(72924));
				Regex regex2 = new Regex(pattern2, RegexOptions.IgnoreCase);
				match = regex2.Match(grammarMsg);
				// At this point result is still "", so appending the success marker gives the same
				// layout as the list branch.
				if (match.Success)
				{
					result = result + kgbOBx7BanbFa22Hp9.ol99ukmDA(89460);
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89478)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89490)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89510)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89520)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89530)].Value.Trim()));
				}
				else
				{
					// The failure text uses the same five-field layout as a success, so callers
					// can split both the same way.
					result = "";
					result += kgbOBx7BanbFa22Hp9.ol99ukmDA(89550);
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89478)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89490)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89510)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89520)].Value.Trim()));
					result = Conversions.ToString(Operators.AddObject(result, kgbOBx7BanbFa22Hp9.ol99ukmDA(72924) + match.Groups[kgbOBx7BanbFa22Hp9.ol99ukmDA(89530)].Value.Trim()));
				}
			}
			// This is reached only for an empty BlockGrammar or for the single-pattern branch.
			return result;
		}
	}
}
