namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a plot space definition for a single space, such as pie charts.
    /// </summary>
    public class SingleSpaceDefinition : IPlotSpaceDefinition
    {
        /// <summary>
        /// Creates a new single space definition.
        /// </summary>
        public SingleSpaceDefinition()
        {
        }
    }
}
