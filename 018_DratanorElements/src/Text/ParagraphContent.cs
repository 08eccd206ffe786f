using System.Collections.Immutable;

namespace Dratanor.Elements.Text;

public sealed record ParagraphContent(string Text, CharacterStyle Style, ImmutableArray<StyleKeyFrame> KeyFrames, ImmutableArray<RenderingHint> Hints)
{
    public bool IsEmpty = Text.Length == 0;

    public ParagraphContent(string text, CharacterStyle style) : this(text, style, ImmutableArray<StyleKeyFrame>.Empty, ImmutableArray<RenderingHint>.Empty)
    {
    }

    /// <summary>
    /// Relies on Hints being in ascending Index order: the loop stops at the first hint that starts
    /// past index.
    /// </summary>
    public RenderingHint? GetRenderingHint(int index)
    {
        foreach (var hint in Hints)
        {
            if (hint.Index == index) return hint;
            if (hint.Index > index) break;
        }

        return null;
    }
}

public sealed record StyleKeyFrame(int Index, CharacterStyle Style);

public sealed record RenderingHint(RenderingHintKind Kind, int Index, int Length);
