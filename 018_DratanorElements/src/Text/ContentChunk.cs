/*
 * Models a slice of a paragraph's text by start index and length, and answers style and layout
 * questions about it from the paragraph's style key frames. The style at the slice start comes
 * from the last key frame at or before it, or else the paragraph style. Key frames strictly inside
 * the slice mark style changes, and the splitting methods cut there. The key-frame loops stop at
 * the first frame at or past the slice end, so they rely on frames ordered by index.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Elements.Text;

public readonly struct ContentChunk
{
    public ContentChunk(ParagraphContent source, int index, int length)
    {
        this.Source = source;
        this.Index = index;
        this.Length = length;
    }

    public int Index { get; }
    public int Length { get; }
    public ParagraphContent Source { get; }

    /// <summary>
    /// Cuts the chunk at every key frame strictly inside it; e.g. Index 5, Length 10, frames at 3,
    /// 8, 12, 20 yield (5,3), (8,4), (12,3), whose lengths sum back to 10.
    /// </summary>
    public IEnumerable<ContentChunk> ConstrainToSingleStyles()
    {
        // Line breaks are never split, even when a key frame falls inside them.
        if (this.Source.KeyFrames.IsEmpty || this.IsLineBreak())
        {
            yield return this;
            yield break;
        }

        var sliceIndex = this.Index;
        foreach (var frame in this.Source.KeyFrames)
        {
            if (frame.Index >= this.Index + this.Length)
                break;

            if (frame.Index > sliceIndex)
            {
                yield return new ContentChunk(
                    this.Source,
                    sliceIndex,
                    frame.Index - sliceIndex);
                sliceIndex = frame.Index;
            }
        }

        yield return new ContentChunk(
            this.Source,
            sliceIndex,
            this.Length - (sliceIndex - this.Index));
    }

    /// <summary>
    /// Returns the first key frame index lying strictly inside the chunk, or -1; a frame exactly at
    /// the start is not a change within the chunk.
    /// </summary>
    private int GetIndexOfSecondStyle()
    {
        if (this.Source.KeyFrames.IsEmpty)
            return -1;

        foreach (var keyframe in this.Source.KeyFrames)
        {
            if (keyframe.Index >= this.Index + this.Length)
                return -1;

            if (keyframe.Index > this.Index && keyframe.Index < this.Index + this.Length)
                return keyframe.Index;
        }

        return -1;
    }

    /// <summary>
    /// The last frame at or before the start wins; with frames at 0 and 8, a chunk starting at 8
    /// takes the second frame's style and one starting at 7 the first.
    /// </summary>
    public CharacterStyle CalculateInitialStyle()
    {
        if (this.Source.KeyFrames.IsEmpty)
            return this.Source.Style;

        var style = this.Source.Style;
        var keyframeIndex = 0;
        while (this.Source.KeyFrames.Length > keyframeIndex &&
               this.Source.KeyFrames[keyframeIndex].Index <= this.Index)
        {
            style = this.Source.KeyFrames[keyframeIndex].Style;
            keyframeIndex++;
        }

        return style;
    }

    public ContentChunk ConstrainToSingleStyle()
    {
        var secondStyleIndex = this.GetIndexOfSecondStyle();
        if (secondStyleIndex == -1)
            return this;

        // The found index is always past the start, so this keeps only the leading run that shares
        // the initial style.
        var newLength = Math.Max(0, secondStyleIndex - this.Index);
        return this.Take(newLength);
    }

    public IEnumerable<StyleKeyFrame> GetKeyFrames()
    {
        if (this.Source.KeyFrames.IsEmpty)
            yield break;

        foreach (var keyframe in this.Source.KeyFrames)
        {
            if (keyframe.Index >= this.Index + this.Length)
                yield break;

            // A frame at the start is already covered by the initial style, so only later frames
            // are reported.
            if (keyframe.Index <= this.Index)
                continue;

            // Indices become relative to the chunk start, e.g. a frame at 12 in a chunk at 5
            // becomes 7.
            yield return keyframe with { Index = keyframe.Index - this.Index };
        }
    }

    public ReadOnlySpan<char> GetText() => this.Source.Text.AsSpan(this.Index, this.Length);

    public bool HasMultipleStyles() => this.GetIndexOfSecondStyle() != -1;

    public bool IsHorizontalTab()
    {
        if (this.Length != 1)
            return false;
        return this.Source.Text[this.Index] == '\t';
    }

    public bool IsLineBreak()
    {
        // Only the first character is checked, so a one- or two-character chunk starting with CR
        // or LF counts.
        if (this.Length == 0 || this.Length > 2)
            return false;

        var firstChar = this.Source.Text[this.Index];
        if (firstChar == '\r' || firstChar == '\n')
            return true;

        return false;
    }

    public bool IsPreventWrapping()
    {
        var hint = this.Source.GetRenderingHint(this.Index);
        return hint is not null && hint.Kind == RenderingHintKind.PreventWrapping;
    }

    public ContentChunk Take(int length)
    {
        if (length < 0)
            throw new ArgumentOutOfRangeException(nameof(length), "must be non-negative");

        // Asking for the full length or more returns this chunk unchanged.
        if (length >= this.Length)
            return this;

        return new ContentChunk(this.Source, this.Index, length);
    }

    public override string ToString()
    {
        var textRaw = this.GetText().ToString();
        // Spaces are shown as a visible glyph so whitespace chunks are readable while debugging.
        var text = textRaw.Replace(' ', '␣');
        return $"({text.Length}) {text}";
    }
}
