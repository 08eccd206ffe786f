/*
 * Cursor over styled document content. Index and Length give the position, the Peek methods read
 * the next chunk without moving, and MoveForward and SeekTo move the cursor.
 */
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Text
{
    public interface IDocumentIterator
    {
        bool HasMoreData { get; }
        int Index { get; }
        CharacterStyle InitialStyle { get; }
        int Length { get; }

        bool IsDirectlyAfterLineBreak(out ContentChunk linebreak);

        void MoveForward(int count);

        ContentChunk PeekNextBox();

        ContentChunk PeekNextCharacter();

        ContentChunk PeekNextSkip();

        void SeekTo(int index);
    }
}
