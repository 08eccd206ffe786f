/*
 * Scaling contract: the scale and its inverse, a hairline width, and a layout rounding matrix for
 * given bounds. It transforms a Size in both directions and raises ScaleChanged; Size here is the
 * WPF type.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Library.Geometry;
using Size = System.Windows.Size;

namespace Dratanor.Oak.UI.Scaling
{
    public interface IScaleService
    {
        double Hairline { get; }
        Matrix LayoutRoundingTransform(Rect bounds);

        Size InverseTransform(Size size);
        double InverseScale { get; }
        double Scale { get; }
        IEvent<IScaleService, System.EventArgs> ScaleChanged { get; }
        Size Transform(Size size);
    }
}
