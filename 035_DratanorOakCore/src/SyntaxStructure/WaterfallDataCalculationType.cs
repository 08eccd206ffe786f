/*
 * Two waterfall calculation kinds, SumSeries (0) and SumTotal (1).
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public enum WaterfallDataCalculationType
{
	SumSeries,
	SumTotal
}
