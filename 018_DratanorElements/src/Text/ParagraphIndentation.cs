/*
 * Immutable set of four paragraph indentation distances; None sets all of them to zero.
 */
namespace Dratanor.Elements.Text;

public sealed record ParagraphIndentation(double LeftIndentation, double RightIndentation, double FirstLineIndentation, double HangingIndentation)
{
    public static readonly ParagraphIndentation None = new(0, 0, 0, 0);
}
