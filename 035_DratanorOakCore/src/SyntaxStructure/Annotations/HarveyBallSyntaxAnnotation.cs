/*
 * Harvey ball annotation in the Graphics domain, always filled, that pairs a per-node double
 * calculation with a data pointer and a z-order.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class HarveyBallSyntaxAnnotation : IFractionGraphicsSyntaxAnnotation
{
	public HarveyBallSyntaxAnnotation(
		ISyntaxNodeProducer producer,
		ISyntaxLocalCalculation<double> calculation,
		IDataPointer dataPointer,
		int zOrder)
	{
		// Producer, calculation and data pointer each throw ArgumentNullException when null;
		// zOrder may be any int and is stored as given.
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
		DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
		ZOrder = zOrder;
	}

	public ISyntaxLocalCalculation<double> Calculation { get; }
	public IDataPointer DataPointer { get; }
	public FilterDomain Domain => FilterDomain.Graphics;
	public bool IsFilled => true;

	public ISyntaxNodeProducer Producer { get; }

	public int ZOrder { get; }
}
