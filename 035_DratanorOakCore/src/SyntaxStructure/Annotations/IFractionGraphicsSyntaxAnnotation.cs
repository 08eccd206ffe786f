/*
 * Graphics annotation with an optional double-valued local calculation and an integer z-order.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IFractionGraphicsSyntaxAnnotation : IGraphicsSyntaxAnnotation
{
	ISyntaxLocalCalculation<double>? Calculation { get; }
	int ZOrder { get; }
}
