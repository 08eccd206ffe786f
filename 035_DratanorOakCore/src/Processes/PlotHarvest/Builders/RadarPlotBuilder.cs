/*
 * Turns a radar plot harvest package into a RadarPlot with one RadarPlotVector. Series annotations
 * under each category node become data points tagged with the node's horizontal category index.
 * These are grouped by series key into RadarSeries. Category labels, gridline and origo visuals,
 * auxiliary shapes, value line auxiliaries and clipping axes are harvested separately and placed
 * in the same vector. The value axis visual is added only when the package is responsible for it.
 * Start angle, inversion, empty-as-zero, label mode and normalization are copied from the
 * annotation onto the plot.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Grunt.Chromatics;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class RadarPlotBuilder
{

	public static IPlot Build(PlotHarvesterPlotPackage package, ISyntaxPackageResult packageResult,
							  SyntaxTreeRenderer renderer) {
		if (package.PlotAnnotation is not RadarPlotSyntaxAnnotation annotation) {
			throw new NotSupportedException(
				$"{nameof(RadarPlotBuilder)} only supports {typeof(RadarPlotSyntaxAnnotation)}. Got {package.PlotAnnotation}");
		}

		var properties = SyntaxPropertyResolver.From(packageResult);

		// Example: nodes with category indices 2, 0 and 1, each holding series A and B, are sorted
		// to 0, 1, 2 and then grouped. This gives series A and B in order of first appearance,
		// each with points at indices 0, 1 and 2.
		var series = package.Nodes.Select(x => (x, categoryIndex: x.GetCategoryIndex(ChartDirection.Horizontal)))
			.OrderBy(x => x.categoryIndex).SelectMany(x => {
				return x.x.NodePath.GetDirectDescendents<IPlotSeriesAnnotation>().Select(seriesPath => {
					return CreateDataPoint(seriesPath, x.categoryIndex, annotation.Inverted, properties, renderer);
				});
			}).GroupBy(x => { return x.SeriesKey; }).Select(g => {
				// Points are sorted again by category index inside each group, so every series
				// runs in category order around the radar.
				var dataPoints = g.OrderBy(x => { return x.DataPoint.CategoryIndex; }).Select(x => { return x.DataPoint; })
					.ToImmutableArray();

				var radarSeries = new RadarSeries(dataPoints, null);
				return radarSeries;
			}).ToImmutableArray();

		IValueAxisVisual? valueAxisVisual = null;

		if (package.IsResponsibleValueAxisVisuals) {
			// Only the first visual of the value axis pair is used for a radar plot.
			valueAxisVisual = ValueAxisModule.HarvestValueAxisPair(annotation, packageResult, renderer).Item1;
		}

		var categoryLabels = HarvestCategoryLabels(package, properties, renderer);

		var auxiliaryShapes 
			= AuxiliaryShapeModule.HarvestAuxiliaryShapes(renderer, properties, package.PlotCrossNodes.FirstOrDefault());
		var gridlineVisuals 
			= GridlineModule.HarvestGridlineVisuals(annotation, packageResult, ChartDirection.Horizontal);
		var categoryAxisLineVisual = GridlineModule.HarvestCategoryAxisLineVisual(annotation, packageResult);
		var origoLineVisual = GridlineModule.HarvestOrigoLineVisual(annotation, packageResult, ChartDirection.Horizontal);
		var origoFillColor = HarvestOrigoFillColor(annotation, packageResult, properties);
		var valueLineAuxiliaries = AuxiliaryModule.HarvestValueLineAuxiliaries(package.PlotCrossNodes.FirstOrDefault(), 
																			   renderer, properties);
		var clippingAxes = ClippingModule.HarvestClippingAxes(package.Nodes, packageResult, package.ValueAxisKey);
		
		var radarPlotVector = new RadarPlotVector(series, auxiliaryShapes,  0, 
												  valueAxisVisual, categoryLabels, 
												  gridlineVisuals, categoryAxisLineVisual, origoLineVisual, 
												  valueLineAuxiliaries, 
												  clippingAxes, origoFillColor);
		var radarSpaceDefinition = new RadarSpaceDefinition(ValueAxisModule.CreateValueAxisDefinition(annotation.ValueAxisConfiguration));
		var radarPlot = new RadarPlot([radarPlotVector], radarSpaceDefinition, annotation.Owner, annotation.StartAngleSteps,
										annotation.TreatEmptyAsZero, annotation.Inverted, annotation.ValueAxisLabelMode,
										annotation.Normalize);
		return radarPlot;
	}

	private static Color? HarvestOrigoFillColor(RadarPlotSyntaxAnnotation annotation, ISyntaxPackageResult packageResult,
												SyntaxPropertyResolver properties) {
		var origoFill = new SyntaxNodePath(packageResult.SyntaxTree.RootNode).GetDirectDescendents<OrigoLineAnnotation>()
			.Where(x => x.Annotation.Producer == annotation.Producer
					 && x.Annotation.Direction == ChartDirection.Horizontal)
			.SelectMany(x => x.GetDirectDescendents<OrigoFillGraphicsAnnotation>()).FirstOrDefault();

		// The first fill under a horizontal origo line from the same producer wins. When there is
		// none, the fill color is null.
		Color? fillColor = origoFill == null ? null : properties.ResolveValue<Color, FillProperty>(origoFill);
		return fillColor;
	}

	private static ImmutableArray<ChartLabel?> HarvestCategoryLabels(PlotHarvesterPlotPackage package,
																	 ISyntaxPropertyResolver properties,
																	 SyntaxTreeRenderer renderer) {
		// Nodes are grouped by category index, and the first non-null parent path in each group
		// becomes that category's node. Indices whose nodes have no parent are left out.
		var categoryNodesByCategoryIndex
			= package.Nodes.GroupBy(x => x.GetCategoryIndex(ChartDirection.Horizontal), x => x.NodePath.Parent)
				.Select(g => {
					return (index: g.Key,
							categoryNode: g.FirstOrDefault(parent => parent != null));
				}).Where(x => x.categoryNode != null).ToImmutableDictionary(x => x.index, x => x.categoryNode!);

		if (categoryNodesByCategoryIndex.Count == 0) {
			return ImmutableArray<ChartLabel?>.Empty;
		}

		// Example: category nodes at indices 0 and 2 give maxIndex 2 and an array of three labels
		// with null at index 1. This keeps array positions equal to category indices.
		var maxIndex = categoryNodesByCategoryIndex.Keys.Max();
		var builder = ImmutableArray.CreateBuilder<ChartLabel?>(maxIndex + 1);

		for (var i = 0; i <= maxIndex; i++) {
			ChartLabel? label = null;

			if (categoryNodesByCategoryIndex.TryGetValue(i, out var categoryNode)) {
				var labelAnnotation = categoryNode!.GetDirectDescendents<CategoryLabelAnnotation>().FirstOrDefault();

				if (labelAnnotation != null) {
					label = ChartLabelModule.CreateChartLabel(labelAnnotation, renderer, properties);
				}
			}

			builder.Add(label);
		}

		// MoveToImmutable needs the count to equal the capacity. The loop adds exactly maxIndex +
		// 1 entries, so this holds.
		return builder.MoveToImmutable();
	}

	private static (SeriesKey SeriesKey, RadarDataPoint DataPoint) CreateDataPoint(SyntaxNodePath<IPlotSeriesAnnotation> seriesPath, int categoryIndex,
																				   bool isInverted,
																				   ISyntaxPropertyResolver properties,
																				   SyntaxTreeRenderer renderer) {
		var value = properties.GetDataValueAsNumber(seriesPath).PipeNullable(x => x.Value);

		// A NaN value is treated the same as a missing value, so it becomes null.
		if (value.HasValue && double.IsNaN(value.GetValueOrDefault())) {
			value = null;
		}

		var elementStyle = properties.CreateRadarPlotElementStyle(seriesPath);
		// A point without a value gets no internal label.
		var internalLabel = value == null
			? null
			: seriesPath.HarvestSeriesLabel(renderer, properties);
		
		var dataPoint
			= new RadarDataPoint(seriesPath, categoryIndex, value, elementStyle, internalLabel, isInverted);
		
		// The series key is returned with the point so that Build can group points from different
		// categories into the same radar series.
		return (seriesPath.Annotation.Key, dataPoint);
	}

}
