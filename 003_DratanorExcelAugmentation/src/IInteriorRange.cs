/*
 * Extends a styled range with read access to its interior object.
 */
namespace Dratanor.Excel.Augmentation
{
    public interface IInteriorRange : IStyledRange
    {
        IInterior Interior { get; }
    }
}
