/*
 * Line formatting with nullable color, dash style, thickness and transparency. Values change only
 * through SetNone or through Set, which takes all four values at once, and the Changed event
 * reports edits.
 */
using Dratanor.Events;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ILineFormat
    {
        OfficeRGB? Color { get; }
        DashStyle? DashStyle { get; }
        float? Thickness { get; }
        float? Transparency { get; }
        IEvent<ILineFormat, System.EventArgs> Changed { get; }

        void SetNone();
        void Set(OfficeRGB color, float transparency, float thickness, DashStyle dashStyle);
    }
}
