using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The background of a range; null when the cells disagree.
    /// </summary>
    public interface IInterior
    {
        OfficeRGB? Background { get; }
    }
}
