namespace Dratanor.Elements.Primitives;

/// <summary>
///     Provides extension methods for donut styling modes.
/// </summary>
public static class DonutStyleModesExtensions
{
    /// <summary>
    ///     Returns the fill factor based on the specified donut fill mode.
    /// </summary>
    /// <param name="mode">The donut fill mode to evaluate.</param>
    /// <returns>A factor between 0.6 and 1.4 inclusive.</returns>
    public static double GetFillFactor(this DonutFillMode mode)
    {
        // InnerEdge and OuterEdge share 0.6, and only Overhanging is above 1. Unlisted modes fall
        // back to the Normal factor of 1.0, so every result stays within 0.6 to 1.4.
        return mode switch
        {
            DonutFillMode.Normal => 1.0,
            DonutFillMode.InnerEdge => 0.6,
            DonutFillMode.OuterEdge => 0.6,
            DonutFillMode.Center => 0.7,
            DonutFillMode.Overhanging => 1.4,
            _ => 1.0
        };
    }
}
