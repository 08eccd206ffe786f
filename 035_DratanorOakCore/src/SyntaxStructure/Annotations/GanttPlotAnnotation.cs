/*
 * Plot annotation for a Gantt chart: it is built from a GanttObject and its date axis
 * configuration, and fills every other plot setting with fixed defaults, namely a vertical
 * direction, the Gantt plot kind, no filter domain and no attributes.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class GanttPlotAnnotation : IPlotSyntaxAnnotation
{
	public GanttPlotAnnotation(GanttObject producer, DateAxisConfiguration dateAxisConfiguration)
	{
		Producer = producer;
		DateAxisConfiguration = dateAxisConfiguration;
		PlotConfiguration = PlotConfiguration.Empty;
		// The owning plot definition uses the empty key but keeps the Gantt object as its
		// producer, so Owner links back to the same object as Producer.
		Owner = new PlotDefinitionProducer(PlotDefinitionKey.Empty, producer);
		ValueAxisConfiguration = ValueAxisConfiguration.Create(ValueAxisKey.Empty, Dratanor.Oak.Core.Modification.Modifiers.Primitives.AxisType.Normal);
	}

	public ImmutableDictionary<string, object> Attributes => ImmutableDictionary<string, object>.Empty;

	public ChartDirection ChartDirection => ChartDirection.Vertical;
	public DateAxisConfiguration DateAxisConfiguration { get; }
	public FilterDomain Domain => FilterDomain.None;

	public bool IsFilled => false;
	public PlotDefinitionProducer Owner { get; }
	public PlotConfiguration PlotConfiguration { get; }
	public PlotKind PlotKind => PlotKind.Gantt;
	public ISyntaxNodeProducer Producer { get; }
	public ValueAxisConfiguration ValueAxisConfiguration { get; }
}
