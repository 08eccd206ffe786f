using System.ComponentModel;

namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies at which half-width the fill should be drawn for a donut with an outline
    /// </summary>
    public enum DonutFillMode
    {
        [Description("Normal")]
        Normal,
        [Description("Inner edge")]
        InnerEdge,
        [Description("Outer edge")]
        OuterEdge,
        [Description("Center")]
        Center,
        [Description("Overhanging")]
        Overhanging,
    }
}
