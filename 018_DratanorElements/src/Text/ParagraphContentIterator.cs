/*
 * Walks a ParagraphContent's text with a cursor, Index, for a layout consumer. Peek methods return
 * ContentChunk ranges at the cursor without moving it, and MoveForward or SeekTo advance it,
 * clamped to the text length. Text splits into boxes and skips. A box is a run of characters that
 * are not spaces, newlines or tabs. A skip is a run of spaces, one tab or one line break. A
 * PreventWrapping hint starting at the cursor turns its whole range into one box and suppresses
 * the skip there. IsDirectlyAfterLineBreak looks backward for a preceding "\n" or "\r\n".
 */
using System;
using Dratanor.Library.Extensions;

namespace Dratanor.Elements.Text;

public sealed class ParagraphContentIterator(ParagraphContent source) : IDocumentIterator
{
    public ParagraphContent Source { get; } = source;

    /// <summary>
    /// Empty text has no data from the start.
    /// </summary>
    public bool HasMoreData => Index < Length;

    public int Index { get; private set; }

    public CharacterStyle InitialStyle => Source.Style;

    public int Length => Source.Text.Length;

    private ContentChunk CreateChunk(int start, int length) => new(Source, start, length);

    /// <summary>
    /// Hints may be stored in any order of Index, so every hint is checked.
    /// </summary>
    private RenderingHint? GetRenderingHint()
    {
        foreach (var hint in Source.Hints)
        {
            if (hint.Index == Index) return hint;
        }

        return null;
    }

    private static CharExtensions.WhitespaceCategory GetWhitespaceCategory(ReadOnlySpan<char> text, int index) => text[index].GetWhitespaceCategory();

    private static bool IsBoxCharacter(ReadOnlySpan<char> text, int index) =>
        GetWhitespaceCategory(text, index) switch
        {
            CharExtensions.WhitespaceCategory.Whitespace or CharExtensions.WhitespaceCategory.Newline or
                CharExtensions.WhitespaceCategory.Tab
                => false,
            _ => true
        };

    private ContentChunk PeekNextLineBreak(ReadOnlySpan<char> text, int index)
    {
        // At or past the end an empty chunk is returned instead of indexing out of range.
        if (text.Length <= index) 
            return CreateChunk(index, 0);

        char next = text[index];
        switch (next)
        {
            // \u000A         | Linefeed   
            // \u000B         | Vertical Tab
            // \u000D \u000A  | CRLF
            // \u000D         | Carriage Return
            // \u0085         | Next Line
            case '\u000A': // \n
            case '\u000B': 
                return CreateChunk(index, 1);
            case '\u000D':  // \r
                // CRLF is taken as one two-character break so it is not reported as two line
                // breaks.
                if (text.Length > index + 1 && text[index + 1] is '\u000A') // \n
                    return CreateChunk(index, 2);
                else
                    return CreateChunk(index, 1);
            case '\u0085':
                return CreateChunk(index, 1);
        }

        // Reached for a character classified as Newline that none of the cases above match.
        throw new InvalidOperationException($"No implemented support for {next}");
    }

    private ContentChunk PeekNextWhiteSpace(ReadOnlySpan<char> text, int start)
    {
        var i = 0;
        // Stops at the first character not classed as Whitespace or at the end. Example: "  ab"
        // from 0 gives length 2.
        while (start + i < Length)
        {
            if (GetWhitespaceCategory(text, start + i) != CharExtensions.WhitespaceCategory.Whitespace)
                break;

            i++;
        }

        return CreateChunk(start, i);
    }

    private ContentChunk PeekPreviousLineBreak(ReadOnlySpan<char> text, int index)
    {
        if (index >= 1 && text[index - 1] == '\n')
        {
            if (index >= 2 && text[index - 2] == '\r')
                return CreateChunk(index - 2, 2);

            return CreateChunk(index - 1, 1);
        }

        return CreateChunk(index, 0);
    }

    public bool IsDirectlyAfterLineBreak(out ContentChunk linebreak)
    {
        var text = Source.Text.AsSpan();
        var lb = PeekPreviousLineBreak(text, Index);
        
        if (lb.IsLineBreak())
        {
            linebreak = lb;
            return true;
        }

        linebreak = CreateChunk(Index, 0);
        return false;
    }

    public void MoveForward(int count)
    {
        if (count < 0)
            throw new ArgumentOutOfRangeException(nameof(count), $"cannot be negative [was {count}]");

        var newIndex = Index + count;
        // Clamped so the cursor never passes the end. Example: Index 8, Length 10, count 5 gives
        // 10.
        Index = Math.Min(newIndex, Length);
    }

    public ContentChunk PeekNextBox()
    {
        if (Index >= Length)
            return CreateChunk(Index, 0);

        var hint = GetRenderingHint();
        // A PreventWrapping hint starting here makes its whole span one box, whitespace included.
        if (hint?.Kind is RenderingHintKind.PreventWrapping)
            return CreateChunk(Index, hint.Length);

        var index = Index;
        var length = 0;

        var text = Source.Text.AsSpan();
        // Example: "ab c" from 0 stops at the space, giving a box of length 2.
        while (index + length < Length)
        {
            if (!IsBoxCharacter(text, index + length))
                break;

            length++;
        }

        return CreateChunk(index, length);
    }

    public ContentChunk PeekNextCharacter() => CreateChunk(Index, 1);

    public ContentChunk PeekNextSkip()
    {
        if (Index >= Length) 
            return CreateChunk(Index, 0);

        var hint = GetRenderingHint();
        // Inside a PreventWrapping hint nothing is skipped, leaving the span to PeekNextBox.
        if (hint?.Kind is RenderingHintKind.PreventWrapping)
            return CreateChunk(Index, 0);

        var text = Source.Text.AsSpan();
        // An empty skip means the cursor sits on a box character.
        return GetWhitespaceCategory(text, Index) switch
        {
            CharExtensions.WhitespaceCategory.None or CharExtensions.WhitespaceCategory.Other => CreateChunk(Index, 0),
            
            CharExtensions.WhitespaceCategory.Newline => PeekNextLineBreak(text, Index),
            CharExtensions.WhitespaceCategory.Tab => CreateChunk(Index, 1),
            
            _ => PeekNextWhiteSpace(text, Index)
        };
    }

    public void SeekTo(int index)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException(nameof(index), $"cannot be negative [was {index}]");

        // Indices past the end clamp to Length rather than throwing.
        Index = Math.Min(index, Length);
    }
}
