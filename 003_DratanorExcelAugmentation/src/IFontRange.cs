/*
 * Extends a styled range with read access to its font object.
 */
namespace Dratanor.Excel.Augmentation
{
    public interface IFontRange : IStyledRange
    {
        IFont Font { get; }
    }
}
