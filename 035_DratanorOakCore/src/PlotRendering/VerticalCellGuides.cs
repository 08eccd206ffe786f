/*
 * Vertical extent of a cell. Top and Bottom give the raw Height, while HeightSafe is BottomSafe
 * minus TopSafe. IsValid is false when that safe height is zero, negative or close to zero.
 */
using Dratanor.Library.Extensions;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering;

public partial struct VerticalCellGuides
{
    private readonly Thickness _margin;

    public VerticalCellGuides(double top, double bottom, Thickness margin)
    {
        this.Top = top;
        this.Bottom = bottom;
        this._margin = margin;
    }

    public double Bottom { get; }

    public double Height => this.Bottom - this.Top;

    public double HeightSafe => this.BottomSafe - this.TopSafe;

    public bool IsValid => !this.HeightSafe.IsLessThanOrCloseTo(0);

    public double Top { get; }
}
