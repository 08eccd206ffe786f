namespace Dratanor.Oak.Core.Chart
{
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Theming;

    /// <summary>
    /// An interface that defines a plot definition that can have a border color and thickness applied
    /// </summary>
    /// <seealso cref="Dratanor.Oak.Core.Chart.IPlotDefinition" />
    /// <seealso cref="Dratanor.Data.Infrastructure.IDataEquatable{IPlotDefinition}" />
    /// <seealso cref="Dratanor.Oak.Core.Modification.IModifiableObject" />
    /// <seealso cref="Dratanor.Oak.Core.Modification.IResourceDependant" />
    public interface IBorderedPlotDefinition : IPlotDefinition,
        IModifiableObject,
        IResourceDependant,
        IDataEquatable<IPlotDefinition>
    {
        /// <summary>
        /// Gets the color of the border.
        /// </summary>
        /// <value>
        /// The color of the border.
        /// </value>
        IColorPointer BorderColor { get; }

        /// <summary>
        /// Gets the border thickness.
        /// </summary>
        /// <value>
        /// The border thickness.
        /// </value>
        double BorderThickness { get; }

        /// <summary>
        /// Defines a new bordered plot definition with the defined border color.
        /// </summary>
        /// <param name="borderColor">The new border color.</param>
        /// <returns>A new bordered plot definition.</returns>
        IBorderedPlotDefinition WithBorderColor(IColorPointer borderColor);

        /// <summary>
        /// Defines a new bordered plot definition with the defined border thickness.
        /// </summary>
        /// <param name="borderThickness">The new border thickness.</param>
        /// <returns>A new bordered plot definition.</returns>
        IBorderedPlotDefinition WithBorderThickness(double borderThickness);
    }
}
