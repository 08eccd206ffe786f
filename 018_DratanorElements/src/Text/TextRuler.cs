/*
 * Pairs paragraph indentation with tab settings. The factories fill in whichever half is omitted
 * from the defaults: no indentation, or the default tab width.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text;

public sealed record TextRuler(ParagraphIndentation Indentation, TabstopSettings TabStops)
{
    public static readonly TextRuler Default = new(ParagraphIndentation.None, TabstopSettings.Default);

    public static TextRuler Create(double leftIndentation, double rightIndentation, double firstLineIndentation, double hangingIndentation) => new(new ParagraphIndentation(leftIndentation, rightIndentation, firstLineIndentation, hangingIndentation), TabstopSettings.Default);

    /// <summary>
    /// Any width is accepted here, but a non-positive one makes GetTabStopAfter throw.
    /// </summary>
    public static TextRuler Create(double fallbackTabWidth) => new(ParagraphIndentation.None, new TabstopSettings(fallbackTabWidth, ImmutableArray<TabStop>.Empty));

    public static TextRuler Create(double leftIndentation, double rightIndentation, double firstLineIndentation, double hangingIndentation, double fallbackTabWidth) => new(new ParagraphIndentation(leftIndentation, rightIndentation, firstLineIndentation, hangingIndentation), new TabstopSettings(fallbackTabWidth, ImmutableArray<TabStop>.Empty));
}
