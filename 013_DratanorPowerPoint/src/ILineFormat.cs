/*
 * Describes a shape's outline. Dash style, weight, transparency and visibility can be set here,
 * while the line color goes through the ForeColor format object.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface ILineFormat
    {
        DashStyle DashStyle { get; set; }
        IColorFormat ForeColor { get; }
        float Transparency { get; set; }
        bool Visible { get; set; }
        float Weight { get; set; }
    }
}
