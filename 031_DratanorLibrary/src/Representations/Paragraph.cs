/*
 * Splits text into Substrings at vertical-tab soft returns, each piece keeping its trailing tab.
 * Content therefore rebuilds the original text, and Length is its total length.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dratanor.Library.Representations
{
    public class Paragraph
    {
        public string Content => string.Concat(Substrings);

        public List<Substring> Substrings { get; }

        public Paragraph(string text)
        {
            Substrings = new List<Substring>();
            if (text.Length == 0)
            {
                return;
            }

            // Each capture is either a run of non-tab characters with an optional following tab,
            // or a lone tab: "ab\vcd" gives "ab\v" and "cd", and "\v\v" gives two "\v".
            string pattern = @"(?<substring>(?:[^\v]+\v?|\v))*";

            Match m = Regex.Match(text, pattern);
            if (m.Success)
            {
                foreach (Capture capture in m.Groups["substring"].Captures)
                {
                    Substrings.Add(new Substring(capture.Value));
                }
            }
        }

        public int Length => Substrings.Sum(substring => substring.Length);

        public override string ToString()
        {
            return Content;
        }
    }
}
