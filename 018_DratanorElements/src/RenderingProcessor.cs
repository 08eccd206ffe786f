/*
 * Runs a root element through three layout phases on a page whose origin is (0, 0). Measure gets
 * the page size, Arrange gets the measure result and the page rectangle, and Render gets the
 * arranged result and the page origin. Each phase consumes the previous phase's output, so the
 * order is fixed.
 */
using System;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements;

public static class RenderingProcessor
{
    /// <summary>
    /// Request an <see cref="Element"/> to render itself.
    /// Start measuring, arrange, and finally render.
    /// </summary>
    /// <exception cref="Exception"></exception>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public static RenderResult Render(Element root, double width, double height)
    {
        if (root == null)
        {
            throw new ArgumentNullException(nameof(root));
        }

        // Only NaN and infinite sizes are rejected here; zero and negative sizes pass through to
        // Measure.
        if (double.IsNaN(width) || double.IsInfinity(width))
        {
            throw new ArgumentException($"Page width must be a finite value. Actual: {width}", nameof(width));
        }

        if (double.IsNaN(height) || double.IsInfinity(height))
        {
            throw new ArgumentException($"Page height must be a finite value. Actual: {height}", nameof(height));
        }

        var bounds = new Rectangle(0, 0, width, height);

        MeasureResult measured = root.Measure(bounds.Size);
        ArrangeResult arranged = root.Arrange(measured, bounds);
        RenderResult render = root.Render(arranged, bounds.Point);
        // A null render result becomes an InvalidOperationException instead of reaching the
        // caller.
        return  render ?? throw new InvalidOperationException("RenderingProcessor needs a render result");
    }
}
