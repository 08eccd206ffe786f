namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a plot space definition for a value space, such as bar charts or scatter plots.
    /// </summary>
    public class ValueSpaceDefinition : IPlotSpaceDefinition
    {
        /// <summary>
        /// Creates a new value space definition.
        /// </summary>
        /// <param name="verticalValueAxis">The vertical value axis definition.</param>
        /// <param name="horizontalValueAxis">The horizontal value axis definition.</param>
        public ValueSpaceDefinition(IValueAxisDefinition verticalValueAxis, IValueAxisDefinition horizontalValueAxis)
        {
            // The axis definitions are not checked for null.
            VerticalValueAxis = verticalValueAxis;
            HorizontalValueAxis = horizontalValueAxis;
        }

        /// <summary>
        /// The definition for the horizontal value axis.
        /// </summary>
        public IValueAxisDefinition HorizontalValueAxis { get; }


        /// <summary>
        /// The definition for the vertical value axis.
        /// </summary>
        public IValueAxisDefinition VerticalValueAxis { get; }
    }
}
