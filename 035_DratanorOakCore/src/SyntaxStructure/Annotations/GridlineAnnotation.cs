/*
 * Marks a gridline node and records its chart direction, in the Graphics domain.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GridlineAnnotation : ISyntaxNodeAnnotation
{
	public GridlineAnnotation(ISyntaxNodeProducer producer, ChartDirection chartDirection)
	{
		Producer = producer;
		ChartDirection = chartDirection;
	}

	public ChartDirection ChartDirection { get; }
	public FilterDomain Domain => FilterDomain.Graphics;
	/// <summary>
	/// IsFilled has no initializer or setter, so it is always false.
	/// </summary>
	public bool IsFilled { get; }
	public ISyntaxNodeProducer Producer { get; }
}
