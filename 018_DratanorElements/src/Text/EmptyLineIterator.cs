/*
 * Supplies a document iterator over a one-space paragraph in a given style, so an empty line still
 * has content to measure and lay out. Every member forwards to the wrapped paragraph iterator,
 * which owns all position state.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Elements.Text;

public sealed class EmptyLineIterator : IDocumentIterator
{
    public EmptyLineIterator(CharacterStyle style)
    {
        // The single space gives the line a character whose style sets its height.
        _iterator = new ParagraphContentIterator(
            new ParagraphContent(
                " ",
                style));
    }

    private readonly ParagraphContentIterator _iterator;

    public bool HasMoreData => this._iterator.HasMoreData;
    public int Index => this._iterator.Index;
    public CharacterStyle InitialStyle => this._iterator.InitialStyle;
    public int Length => this._iterator.Length;

    public bool IsDirectlyAfterLineBreak(out ContentChunk linebreak) =>
        this._iterator.IsDirectlyAfterLineBreak(out linebreak);

    public void MoveForward(int count) => this._iterator.MoveForward(count);

    public ContentChunk PeekNextBox() => this._iterator.PeekNextBox();

    public ContentChunk PeekNextCharacter() => this._iterator.PeekNextCharacter();

    public ContentChunk PeekNextSkip() => this._iterator.PeekNextSkip();

    public void SeekTo(int index) => this._iterator.SeekTo(index);
}
