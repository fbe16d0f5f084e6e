/*
 * Scans every C# file under the src folders of 001_part and 002_Battle, except SysMsg.cs, for
 * calls to GetAlertContentByNum with a literal number. It looks each number up and checks that the
 * text's {n} places are exactly 0 to filled - 1, where Filled counts the arguments the caller
 * passes to a string.Format. Arguments does the counting by walking brackets and strings. The
 * "engine" collection keeps these tests from running alongside other engine tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	[Collection("engine")]
	public class SysMsgTests
	{
		/// <summary>
		/// Only decimal literals match, so a call whose argument is a variable or constant is not
		/// checked.
		/// </summary>
		static readonly Regex Call = new Regex(@"GetAlertContentByNum\s*\(\s*(\d+)\s*\)");
		static readonly Regex Place = new Regex(@"\{(\d+)\}");

		[Fact]
		public void EveryAlertNumberTheCodeUsesHasATextWithThePlacesItsCallerFills()
		{
			InProcess.Engine();
			var faults = new List<string>();
			int calls = 0;
			foreach (string part in new[] { "001_part", "002_Battle" })
			{
				foreach (string file in Directory.GetFiles(Path.Combine(InProcess.Repo(), part, "src"), "*.cs", SearchOption.AllDirectories))
				{
					if (Path.GetFileName(file) == "SysMsg.cs")
						continue;
					string code = File.ReadAllText(file);
					foreach (Match call in Call.Matches(code))
					{
						calls++;
						int num = int.Parse(call.Groups[1].Value);
						// The line is one more than the number of newlines before the match.
						string where = Path.GetFileName(file) + ":" + (code.Take(call.Index).Count(c => c == '\n') + 1) + " (" + num + ")";
						string text = SysMsg.GetAlertContentByNum(num);
						if (string.IsNullOrEmpty(text))
						{
							faults.Add(where + ": no text");
							continue;
						}
						int filled = Filled(code, call);
						// Distinct and OrderBy make "{1} {0} {1}" give 0, 1, which matches a
						// caller filling 2 places.
						var places = Place.Matches(text).Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(k => k);
						// A text with no places passes only when the caller fills none, since
						// Enumerable.Range(0, 0) is empty.
						if (!places.SequenceEqual(Enumerable.Range(0, filled)))
							faults.Add(where + ": the caller fills " + filled + " places, the text is " + text);
					}
				}
			}
			// Makes the test fail if the scan finds too few calls, for example when the folders
			// are not found.
			Assert.True(calls > 300, "only " + calls + " calls found");
			Assert.Empty(faults);
		}

		/// <summary>
		/// How many places the caller fills: the arguments after the text when the call is the
		/// pattern of a string.Format, or is kept in a variable that a string.Format then takes.
		/// </summary>
		static int Filled(string code, Match call)
		{
			string before = code.Substring(0, call.Index);
			// The pattern is anchored at the end of the preceding code, so "Format(" or
			// "Format(SysMsg." must come right before the call.
			if (Regex.IsMatch(before, @"Format\s*\(\s*(SysMsg\.)?$"))
				return Arguments(code, call.Index + call.Length);
			Match kept = Regex.Match(before, @"(\w+)\s*=\s*(SysMsg\.)?$");
			if (!kept.Success)
				return 0;
			// Looks for the first Format taking the kept variable anywhere after the call.
			Match format = new Regex(@"Format\s*\(\s*" + kept.Groups[1].Value + @"\s*").Match(code, call.Index);
			return format.Success ? Arguments(code, format.Index + format.Length) : 0;
		}

		/// <summary>The arguments of a call from a comma at start up to its closing bracket.</summary>
		static int Arguments(string code, int start)
		{
			int count = 0;
			int depth = 0;
			for (int i = start; i < code.Length; i++)
			{
				char c = code[i];
				if (c == '"')
				{
					// Skips a string literal; a backslash skips the character after it, so an
					// escaped quote does not end the string.
					for (i++; code[i] != '"'; i++)
						if (code[i] == '\\')
							i++;
				}
				else if (c == '(' || c == '[' || c == '{')
					depth++;
				else if (c == ')' || c == ']' || c == '}')
				{
					// A closing bracket at depth zero ends the call's argument list.
					if (depth == 0)
						return count;
					depth--;
				}
				else if (c == ',' && depth == 0)
					count++;
			}
			// Reached only if the code ends before the closing bracket.
			return count;
		}

		[Fact]
		public void AFamilyNameLeftEmptyOrTooShortShowsItsAlert()
		{
			const string creator = Screens.Anchor + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
			string screen = Screens.BottomMenu(1501,
				"wait 1",
				"click " + creator + "Btn-create",
				"print",
				"wait 2",
				"type " + creator + "Input-create 凌",
				"click " + creator + "Btn-create");
			// Two alerts mean two headers and three parts: parts[1] follows the first dump and
			// parts[2] follows the closing one.
			string[] parts = screen.Split("== UI_Alert");
			Assert.Equal(3, parts.Length);
			Assert.Contains("Label-Content: 请输入家族名称", parts[1]);
			Assert.Contains("Label-Content: 家族名称长度为2到6个字", parts[2]);
			Assert.DoesNotContain("== FamilyUI", screen);
		}
	}
}
