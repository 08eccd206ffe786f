/*
 * A text selection exposing start, end, length, an emptiness flag and its Text value.
 */
using Dratanor.Library.Representations;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ITextSelection : ISelection
    {
        int End { get; }
        bool IsEmpty { get; }
        int Length { get; }
        int Start { get; }
        Text Text { get; }
    }
}
