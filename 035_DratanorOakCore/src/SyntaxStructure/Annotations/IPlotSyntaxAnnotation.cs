/*
 * Combines the plot kind and plot configuration annotations and adds an immutable string-keyed
 * attribute dictionary, a chart direction, the owning plot definition producer and a value axis
 * configuration.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IPlotSyntaxAnnotation : IPlotKindAnnotation, IPlotConfigurationAnnotation
{
	ImmutableDictionary<string, object> Attributes { get; }
	ChartDirection ChartDirection { get; }
	PlotDefinitionProducer Owner { get; }
	ValueAxisConfiguration ValueAxisConfiguration { get; }
}
