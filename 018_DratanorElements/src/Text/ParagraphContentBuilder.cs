/*
 * Collects a paragraph's text, style changes and rendering hints through chained Append calls,
 * then freezes them into a ParagraphContent with Build. The running character count, _index, is
 * the shared position. Style changes become key frames at that position. A hint's range runs from
 * the start captured by UseRenderingHint to the position when the returned token is disposed. A
 * style must be appended before the text it applies to, as the combined overloads do.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.Optimization;
using System.Text;

namespace Dratanor.Elements.Text;

public sealed class ParagraphContentBuilder(CharacterStyle defaultStyle)
{
    private readonly ImmutableArray<StyleKeyFrame>.Builder _keyframes = ImmutableArray.CreateBuilder<StyleKeyFrame>();
    private readonly ImmutableArray<RenderingHint>.Builder _renderingHints = ImmutableArray.CreateBuilder<RenderingHint>();
    private readonly StringBuilder _text = new();
    /// <summary>
    /// Always equals the number of characters appended so far.
    /// </summary>
    private int _index;
    /// <summary>
    /// Style for position zero, replaced by any style appended before the first character.
    /// </summary>
    private CharacterStyle _initialStyle = defaultStyle;

    private void AddRenderingKind(int start, RenderingHintKind kind)
    {
        // Example: a token taken at 3, disposed after 5 more characters, gives index 8 and length
        // 5.
        var length = _index - start;
        var hint = new RenderingHint(kind, start, length);
        _renderingHints.Add(hint);
    }

    /// <summary>
    /// Add a character to the content.
    /// </summary>
    /// <param name="character">The character.</param>
    /// <returns>The builder.</returns>
    public ParagraphContentBuilder Append(char character)
    {
        _text.Append(character);
        _index++;
        return this;
    }

    public ParagraphContentBuilder Append(char character, CharacterStyle style)
    {
        Append(style);
        Append(character);
        return this;
    }
    
    public ParagraphContentBuilder Append(CharacterStyle style)
    {
        // Before any text there is nothing to key, so the last style appended here becomes the
        // initial style.
        if (_index == 0)
        {
            _initialStyle = style;
            return this;
        }

        // Compares with the style currently in effect, so a repeated style adds no frame. Two
        // different styles appended at one position both add frames with the same Index.
        var currentStyle = _keyframes.Count == 0 ? _initialStyle : _keyframes[^1].Style;

        if (currentStyle.Equals(style))
            return this;

        _keyframes.Add(new StyleKeyFrame(_index, style));
        return this;
    }

    public ParagraphContentBuilder AppendLineBreak()
    {
        // Environment.NewLine is either "\r\n" or "\n", and the iterator reads both as one line
        // break.
        Append(Environment.NewLine);
        return this;
    }

    public ParagraphContentBuilder Append(string text)
    {
        _text.Append(text);
        _index += text.Length;
        return this;
    }

    public ParagraphContentBuilder Append(string text, CharacterStyle style)
    {
        Append(style);
        Append(text);
        return this;
    }

    public ParagraphContentBuilder Append(string text, CharacterStyle style, RenderingHintKind kind)
    {
        // The token is disposed when this method returns, so the hint covers exactly the text
        // appended here. Empty text gives a zero-length hint.
        using var _ = UseRenderingHint(kind);
        return Append(text, style);
    }

    public ParagraphContentBuilder Append(string text, RenderingHintKind kind)
    {
        using var _ = UseRenderingHint(kind);
        return Append(text);
    }

    public ParagraphContent Build() => new(_text.ToString(), _initialStyle, _keyframes.ToImmutable(), _renderingHints.ToImmutable());

    public IDisposable UseRenderingHint(RenderingHintKind kind)
    {
        var start = _index;
        // The start is captured now, but the hint is only recorded when the token is disposed.
        return new ActionOnDisposeToken(() => AddRenderingKind(start, kind));
    }

}
