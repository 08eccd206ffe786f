/*
 * Splits text into Paragraph objects after turning each carriage return into a line feed; Content
 * rejoins them and Length sums their lengths.
 */
using System.Text.RegularExpressions;

namespace Dratanor.Library.Representations;

public class Text
{
    public Text(string text)
    {
        if (text == null)
        {
            text = string.Empty;
        }

        text = text.Replace('\r', '\n');

        Paragraphs = [];

        if (text.Length == 0)
        {
            return;
        }

        // Each capture is either a run of non-newline characters with at most one trailing
        // newline, or a lone newline. For example, "ab\r\ncd" becomes "ab\n\ncd" and yields
        // "ab\n", "\n", "cd".
        string pattern = "(?<paragraph>(?:[^\\n]+\\n?|\\n))*";

        Match match = Regex.Match(text, pattern);

        if (match.Success)
        {
            foreach (Capture paragraph in match.Groups["paragraph"].Captures)
            {
                Paragraphs.Add(new Paragraph(paragraph.Value));
            }
        }
    }

    public string Content => string.Concat(Paragraphs);

    public int Length => Paragraphs.Sum(paragraph => paragraph.Length);

    public List<Paragraph> Paragraphs { get; }

    public override string ToString()
    {
        return Content;
    }

    public static Text Empty { get; } = new Text(string.Empty);
}
