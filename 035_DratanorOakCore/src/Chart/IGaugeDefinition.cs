namespace Dratanor.Oak.Core.Chart
{
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Library.Meta;
    using System.Reactive.Subjects;

    /// <summary>
    /// An interface that defines a gauge definition.
    /// </summary>
    /// <seealso cref="Dratanor.Data.Infrastructure.IDataEquatable{IGaugeDefinition}" />
    public interface IGaugeDefinition : IDataEquatable<IGaugeDefinition>, IModifiableObject
    {
        /// <summary>
        /// Gets the color of the border.
        /// </summary>
        /// <value>
        /// The color of the border.
        /// </value>
        ModableValue<IColorPointer> BorderColor { get; }

        /// <summary>
        /// Gets the border thickness.
        /// </summary>
        /// <value>
        /// The border thickness.
        /// </value>
        double BorderThickness { get; }

        /// <summary>
        /// Gets the fill color.
        /// </summary>
        /// <value>
        /// The fill color.
        /// </value>
        ModableValue<IColorPointer> FillColor { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        AbstractIcons Icon { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the secondary fill color.
        /// </summary>
        /// <value>
        /// The secondary fill color.
        /// </value>
        ModableValue<IColorPointer> SecondaryFillColor { get; }

        /// <summary>
        /// Creates the syntax node that represents the gauge with a reference to a calculation definition.
        /// </summary>
        /// <param name="owner">The node owner.</param>
        /// <param name="calculation">The calculation.</param>
        /// <param name="dataPointer">Describes a point in a tabular data set.</param>
        /// <param name="zOrder">Z-ordering</param>
        /// <returns>The syntax node describing the gauge.</returns>
        SyntaxNode CreateSyntaxNode(
            ISyntaxNodeProducer owner,
            ISyntaxLocalCalculation<double> calculation,
            IDataPointer dataPointer,
            int zOrder);

        /// <summary>
        /// Applies the gauge definition to the syntax package meaning its properties is defined as meta properties.
        /// </summary>
        /// <param name="package">The package that describes where this gauge representation is meant to draw.</param>
        /// <param name="owner">The owner of this gauge representation.</param>
        /// <param name="nodeSelector">Selects the nodes the gauge properties are applied to.</param>
        /// <param name="dataPointer">Describes a point in a tabular data set.</param>
        /// <returns>New merged package</returns>
        ISyntaxPackage Apply(
            ISyntaxPackage package,
            ISyntaxNodeProducer owner,
            ISyntaxNodeSelector nodeSelector,
            IDataPointer dataPointer);

        /// <summary>
        /// Defines a new gauge definition with the defined border color.
        /// </summary>
        /// <param name="borderColor">The new border color.</param>
        /// <returns>A new bordered plot definition.</returns>
        IGaugeDefinition WithBorderColor(ModableValue<IColorPointer> borderColor);

        /// <summary>
        /// Defines a new gauge definition with the defined border thickness.
        /// </summary>
        /// <param name="borderThickness">The new border thickness.</param>
        /// <returns>A new bordered plot definition.</returns>
        IGaugeDefinition WithBorderThickness(double borderThickness);

        /// <summary>
        /// Defines a new gauge definition with the defined fill color.
        /// </summary>
        /// <param name="fillColor">The new fill color.</param>
        /// <returns>A new bordered plot definition.</returns>
        IGaugeDefinition WithFillColor(ModableValue<IColorPointer> fillColor);

        /// <summary>
        /// Defines a new gauge definition with the defined secondary fill color.
        /// </summary>
        /// <param name="secondaryFillColor">The new secondary fill color.</param>
        /// <returns>A new bordered plot definition.</returns>
        IGaugeDefinition WithSecondaryFillColor(ModableValue<IColorPointer> secondaryFillColor);
    }
}
