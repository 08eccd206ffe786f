/*
 * Turns a pie plot harvest package into a PiePlot after checking that its annotation is a pie
 * annotation. Only the first harvested node and the first cross node are used. The node's pie
 * series annotations each become a series with one data point. Auxiliary shapes and an optional
 * chart title are added, and all of it is packed into a single SingleSpaceVector. The plot also
 * carries the annotation's owner and rotation data.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using PlotBuilderModule = Dratanor.Oak.Core.Processes.PlotHarvest.Modules.PlotBuilderModule;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class PiePlotBuilder
{

	private static ChartLabel? HarvestChartTitle(ISyntaxNodePath nodePath,
												 SyntaxPropertyResolver properties,
												 SyntaxTreeRenderer renderer) {
		// If no title annotation sits directly under the plot node, the chart gets a null title
		// instead of an error.
		var labelAnnotation = nodePath.GetDirectDescendents<ChartTitleLabelAnnotation>().ExclusiveOrDefault();
		if (labelAnnotation == null) {
			return null;
		}
		return PlotHarvest.Modules.ChartLabelModule.CreateChartLabel(labelAnnotation, renderer, properties);
	}

	private static SingleSpaceVector HarvestNode(PlotHarvesterPlotNode plotNode, PlotHarvesterCrossNode? crossNode,
												 ChartDirection chartDirection, ISyntaxPackageResult packageResult,
												 SyntaxTreeRenderer renderer) {
		var properties = SyntaxPropertyResolver.From(packageResult);

		// Each pie series annotation below the plot node becomes its own series, so a pie with
		// five slices gives five series of one point each, in the order the descendants are
		// listed.
		var series = plotNode.NodePath.GetDescendents<PiePlotSeriesAnnotation>(-1).Select(x => {
			return HarvestSeriesNode(x, properties, chartDirection, packageResult, renderer); 
		}).ToImmutableArray();

		var visuals = PlotHarvest.Modules.AuxiliaryShapeModule.HarvestAuxiliaryShapes(renderer, properties, crossNode);
		var chartTitle = HarvestChartTitle(plotNode.NodePath, properties, renderer);

		var vector = new SingleSpaceVector(series, visuals, PlotKind.Pie, 0, chartTitle);
		return vector;
	}

	private static SingleSpaceSeries HarvestSeriesNode(SyntaxNodePath<PiePlotSeriesAnnotation> nodePath,
													   SyntaxPropertyResolver properties,
													   ChartDirection chartDirection, ISyntaxPackageResult packageResult,
													   SyntaxTreeRenderer renderer) {
		var exploded = nodePath.Annotation.Exploded;
		// A missing data value stays null through PipeNullable, so a slice without data keeps a
		// null value instead of zero.
		var value = packageResult.GetDataValueAsNumber(nodePath).PipeNullable(x => x.Value);
		
		var elementStyle = SyntaxPropertyResolver.From(packageResult).CreatePiePlotElementStyle(chartDirection, nodePath);
		var internalLabel = nodePath.HarvestSeriesLabel(renderer, properties);

		// The internal label goes on the data point itself, while the external label built below
		// goes on the series, next to the exploded flag.
		var dataPoint = new PlotDataPoint1(nodePath, value, elementStyle, internalLabel);
		
		var externalLabel = nodePath.HarvestSeriesLabel(renderer, properties, SeriesLabelType.External);
		var series = new SingleSpaceSeries([dataPoint], externalLabel, exploded);
		return series;
	}

	public static IPlot Build(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult,
							  SyntaxTreeRenderer renderer, ChartDirection chartDirection) {
		// Any other plot annotation type is rejected with NotSupportedException before any
		// harvesting happens.
		if (harvestPackage.PlotAnnotation is not PiePlotSyntaxAnnotation annotation) {
			throw new NotSupportedException(
				$"{typeof(PiePlotBuilder)} only supports {typeof(PiePlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");
		}

		// Every cross node after the first is ignored, and so is every plot node after the first.
		// If Nodes is empty, the plot has no vectors.
		var crossNode = harvestPackage.PlotCrossNodes.FirstOrDefault();
		var vectors = harvestPackage.Nodes.Take(1)
			.Select(x => { return HarvestNode(x, crossNode, chartDirection, packageResult, renderer); }).ToImmutableArray();

		var plot = new PiePlot(vectors, new SingleSpaceDefinition(), annotation.Owner, annotation.RotationData);
		return plot;
	}

}
