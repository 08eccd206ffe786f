/*
 * Describes a category axis by its configuration and chart direction, and derives from the
 * direction the side on which the axis sits.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class CategoryAxisAnnotation(
	ISyntaxNodeProducer producer,
	ICategoryAxisConfiguration categoryAxisConfiguration,
	ChartDirection chartDirection) : ISyntaxNodeAnnotation
{
	public ICategoryAxisConfiguration CategoryAxisConfiguration { get; } = categoryAxisConfiguration;

	public ChartDirection ChartDirection { get; } = chartDirection;

	public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

	/// <summary>
	/// Has no setter or initializer, so it is always false.
	/// </summary>
	public bool IsFilled { get; }

	/// <summary>
	/// A horizontal chart puts the axis at the bottom; every other ChartDirection value yields
	/// Left.
	/// </summary>
	public Position Position { get; } = chartDirection == ChartDirection.Horizontal ? Position.Bottom : Position.Left;

	/// <summary>
	/// The producer is the only constructor argument checked for null.
	/// </summary>
	public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));
}
