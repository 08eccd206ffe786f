/*
 * Holds a paragraph's immutable text with its starting character style, style changes keyed by
 * character position, and rendering hints over character ranges. GetRenderingHint returns the
 * first hint whose start equals a given position, or null if none does.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text;

public sealed record ParagraphContent(string Text, CharacterStyle Style, ImmutableArray<StyleKeyFrame> KeyFrames, ImmutableArray<RenderingHint> Hints)
{
    public bool IsEmpty = Text.Length == 0;

    public ParagraphContent(string text, CharacterStyle style) : this(text, style, ImmutableArray<StyleKeyFrame>.Empty, ImmutableArray<RenderingHint>.Empty)
    {
    }

    /// <summary>
    /// Hints may be stored in any order of Index, so every hint is checked.
    /// </summary>
    public RenderingHint? GetRenderingHint(int index)
    {
        foreach (var hint in Hints)
        {
            if (hint.Index == index) return hint;
        }

        return null;
    }
}

/// <summary>
/// The style applies from character Index onward until a later frame.
/// </summary>
public sealed record StyleKeyFrame(int Index, CharacterStyle Style);

public sealed record RenderingHint(RenderingHintKind Kind, int Index, int Length);
