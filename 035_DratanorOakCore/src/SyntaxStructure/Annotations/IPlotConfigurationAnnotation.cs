/*
 * Annotation that exposes the plot configuration attached to a syntax node.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IPlotConfigurationAnnotation : ISyntaxNodeAnnotation
{
	PlotConfiguration PlotConfiguration { get; }
}
