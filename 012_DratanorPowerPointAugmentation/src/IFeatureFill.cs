/*
 * Exposes a read-only fill format whose brush can be read or replaced.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFillFormat
    {
        Dratanor.Office.Augmentation.IFillBrush FillBrush { get; set; }
    }

    public interface IFeatureFill
    {
        IFillFormat FillFormat { get; }
    }
}
