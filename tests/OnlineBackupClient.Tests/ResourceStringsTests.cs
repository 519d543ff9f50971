/*
 * Checks the resource texts against the source code. Every key passed as a literal to
 * ResourceStrings.GetString must have text. Every Format or DoFormat call built on such a text
 * must pass at least as many arguments as its highest placeholder needs. Both tests read every .cs
 * file under the project's src folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class ResourceStringsTests
    {
        /// <summary>
        /// Climbs parent folders from the test binaries until one holds
        /// src/OnlineBackupClient.csproj, then yields the text of every .cs file below src.
        /// </summary>
        private static IEnumerable<string> SourceTexts()
        {
            DirectoryInfo dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "OnlineBackupClient.csproj")))
                dir = dir.Parent;
            return Directory.GetFiles(Path.Combine(dir.FullName, "src"), "*.cs", SearchOption.AllDirectories)
                .Select(File.ReadAllText);
        }

        [Fact]
        public void EveryKeyUsedInSourceHasText()
        {
            // Literal keys, also both keys of a conditional argument; ReportDetailsDlg builds MONTH_1..MONTH_12.
            List<string> keys = SourceTexts()
                .SelectMany(t => Regex.Matches(t, @"ResourceStrings\s*\.GetString\s*\(([^()]*)\)").Cast<Match>())
                .SelectMany(m => Regex.Matches(m.Groups[1].Value, "\"(\\w+)\"").Cast<Match>())
                .Select(m => m.Groups[1].Value).Where(k => k != "MONTH_")
                .Concat(Enumerable.Range(1, 12).Select(i => "MONTH_" + i)).Distinct().ToList();

            // Guards against a scan that found almost nothing.
            Assert.True(keys.Count > 400);
            Assert.Equal(new string[0], keys.Where(k => string.IsNullOrEmpty(ResourceStrings.GetString(k))).ToArray());
            // An unknown key gives an empty string, which is why the check above uses
            // IsNullOrEmpty.
            Assert.Equal(string.Empty, ResourceStrings.GetString("NO_SUCH_KEY"));
        }

        [Fact]
        public void FormatTextsUseAsManyPlaceholdersAsTheirCallsPass()
        {
            var bad = new List<string>();
            foreach (string text in SourceTexts())
            {
                foreach (Match m in Regex.Matches(text, @"(?:Format|DoFormat)\s*\(\s*[\w.]*ResourceStrings\.GetString\(\s*""(\w+)""\s*\)"))
                {
                    // depth starts at 1 for the parenthesis Format opened; only commas at that
                    // depth separate its arguments.
                    int args = 0, depth = 1;
                    for (int i = m.Index + m.Length; depth > 0; i++)
                    {
                        char c = text[i];
                        // Jumps to the closing quote, so parentheses and commas inside string
                        // literals are not counted.
                        if (c == '"') i = text.IndexOf('"', i + 1);
                        else if (c == '(') depth++;
                        else if (c == ')') depth--;
                        else if (c == ',' && depth == 1) args++;
                    }
                    string value = ResourceStrings.GetString(m.Groups[1].Value);
                    // One more than the highest placeholder index, or 0 if there is none. For
                    // example, "{0} of {1}" gives 2, and Format(text, a, b) counts two commas, so
                    // it passes.
                    int used = Regex.Matches(value, @"\{(\d+)").Cast<Match>().Select(p => int.Parse(p.Groups[1].Value) + 1).DefaultIfEmpty(0).Max();
                    // A format text with no placeholder is flagged, as is one that needs more
                    // arguments than the call gives.
                    if (used == 0 || used > args)
                        bad.Add(m.Groups[1].Value);
                }
            }
            Assert.Empty(bad);
        }
    }
}
