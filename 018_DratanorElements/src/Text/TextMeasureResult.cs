/*
 * Text width and font metrics; height is ascent plus descent.
 */
namespace Dratanor.Elements.Text;

public sealed record TextMeasureResult(double TextWidth, double Ascent, double Descent, double LineGap)
{
    public double TextHeight => this.Ascent + this.Descent;
}
