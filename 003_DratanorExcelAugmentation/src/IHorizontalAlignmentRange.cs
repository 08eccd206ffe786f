/*
 * Extends a styled range with its horizontal alignment, which may be absent.
 */
namespace Dratanor.Excel.Augmentation
{
    public interface IHorizontalAlignmentRange : IStyledRange
    {
        HorizontalAlignment? HorizontalAlignment { get; }
    }
}
