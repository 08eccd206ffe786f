/*
 * Turns the chart element under a hit-test into the selection process that selects it, or into an
 * empty result when no process applies. The single method switches on the annotation at the
 * current node of the syntax-node path. Most cases need the annotation's producer to be a
 * PlotDefinitionProducer so they can take its plot definition key. Labels, series and totals also
 * climb the path to the closest plot, series, cross or category annotation for further keys. The
 * class holds no state, so each call depends only on its arguments.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System.Linq;

namespace Dratanor.Oak.UI.Gizmos.Modules
{
    public static class SelectionProcessModule
    {
        /// <summary>
        /// Each successful branch returns a concrete process object directly, which converts to the
        /// Maybe return type. Every failed lookup ends in an empty or null-wrapped Maybe instead of
        /// throwing, and only some processes receive the selection mode.
        /// </summary>
        public static Maybe<IProcess<PlotSelectionResult, PlotSelection>> GetSelectionProcess(PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline, ISyntaxNodePath nodePath, SelectionMode mode)
        {
            // Cases are tested in order and the first match wins, so the AuxiliaryLabelAnnotation
            // case is tried before the general IAuxiliarySyntaxAnnotation case.
            switch (nodePath.Current.Annotation)
            {
                case GridlineAnnotation gridline:
                    if (gridline.Producer is PlotDefinitionProducer gridlineProducer)
                    {
                        return new SelectGridlineProcess(gridlineProducer.PlotDefinitionKey, gridline.ChartDirection);
                    }
                    // Breaking out of the switch reaches the empty return at the end of the
                    // method.
                    break;

                case OrigoLineAnnotation origoline:
                    if (origoline.Producer is PlotDefinitionProducer origolineProducer)
                    {
                        return new SelectOrigolineProcess(origolineProducer.PlotDefinitionKey, origoline.Direction);
                    }
                    break;

                case CategoryLabelAnnotation plotCategoryLabel:
                    if (plotCategoryLabel.Producer is not PlotDefinitionProducer cpp)
                    {
                        return Maybe<IProcess<PlotSelectionResult, PlotSelection>>.Empty;
                    }

                    // The category annotation is optional: when none is found on the path, the
                    // process receives a null structure dimension key.
                    var plotCategory = nodePath.GetClosestAnnotationOfType<PlotCategoryAnnotation>();

                    return new SelectCategoryLabelProcess(
                        cpp.PlotDefinitionKey,
                        plotCategoryLabel.Level,
                        plotCategory != null ? plotCategory.StructureDimensionKey : null,
                        mode);

                case IPlotSeriesAnnotation plotSeries:
                    // The series annotation carries only its own key, so the plot definition key
                    // and category key come from the closest plot ancestor on the path.
                    var seriesPlot = nodePath.GetClosest<IPlotSyntaxAnnotation>();
                    if (seriesPlot == null)
                    {
                        return Maybe<IProcess<PlotSelectionResult, PlotSelection>>.Empty;
                    }

                    var seriesPlotAnnotation = seriesPlot.Annotation;

                    // A plot without a category key cannot give a series selection, so the method
                    // returns empty in that case.
                    var seriesCategoryKey = seriesPlot.GetPlotCategoryKey();
                    if (!seriesCategoryKey.HasValue)
                    {
                        return Maybe<IProcess<PlotSelectionResult, PlotSelection>>.Empty;
                    }

                    return new SelectSeriesProcess(
                        plotSeries.Key,
                        seriesPlotAnnotation.Owner.PlotDefinitionKey,
                        seriesCategoryKey.Value,
                        mode);

                case SeriesLabelAnnotation seriesLabel:
                    // Labels sit below their series, so the series is found first and the plot is
                    // then searched for from the series path rather than from the label.
                    var labelSeriesPath = nodePath.GetClosest<IPlotSeriesAnnotation>();
                    if (labelSeriesPath == null)
                    {
                        return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                    }
                    var labelSeriesAnnotation = labelSeriesPath.Annotation;

                    var labelClosestPlot = labelSeriesPath.GetClosest<IPlotSyntaxAnnotation>();
                    PlotDefinitionKey labelPlotDefinitionKey;
                    ISyntaxNodePath labelPlotPath;

                    if (labelClosestPlot != null)
                    {
                        labelPlotDefinitionKey = labelClosestPlot.Annotation.Owner.PlotDefinitionKey;

                        // A scatter label belongs to a single data point, so the point key is
                        // taken from the closest ScatterDataPointAnnotation on the original path.
                        // The method returns at this point and skips the category-key logic below.
                        if (labelClosestPlot.Annotation.PlotKind == PlotKind.Scatter)
                        {
                            var scatter = nodePath.GetClosest<ScatterDataPointAnnotation>();
                            if (scatter == null)
                            {
                                return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                            }

                            return new SelectScatterSeriesLabelProcess(
                                labelPlotDefinitionKey,
                                labelSeriesAnnotation.Key,
                                scatter.Annotation.DataPointKey,
                                seriesLabel.Type,
                                mode);
                        }

                        // Remembers which path the category key is read from, either the plot here
                        // or the cross in the other branch.
                        labelPlotPath = labelClosestPlot;
                    }
                    else
                    {
                        // With no plot ancestor, the label is tied to a plot cross, whose producer
                        // must supply the plot definition key.
                        var labelCross = labelSeriesPath.GetClosest<PlotCrossAnnotation>();
                        if (labelCross == null)
                        {
                            return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                        }

                        labelPlotPath = labelCross;

                        if (!(labelCross.Annotation.Producer is PlotDefinitionProducer labelCrossProducer))
                        {
                            return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                        }

                        labelPlotDefinitionKey = labelCrossProducer.PlotDefinitionKey;
                    }

                    // Unlike the series and total label cases, this key is passed on without
                    // checking HasValue.
                    var labelPlotCategoryKey = labelPlotPath.GetPlotCategoryKey();

                    var structure = selectionPipeline.LastResult.FindPageObjectResult<ChartObjectSelectionResult>(pageObjectKey);
                    var package = structure?.ChartObjectResult.Package;

                    var labelNodes = labelSeriesPath.GetDescendents<SeriesLabelAnnotation>();

                    // True when the series' labels use more than one distinct type. For example,
                    // label types A, A, B give two distinct types and so true, while A, A give
                    // false, as does a series with no labels.
                    var anchorsChange = labelNodes.Select(x => x.Annotation.Type).Distinct().Count() > 1;

                    // The plot kind is null when the label was reached through a plot cross
                    // instead of a plot annotation.
                    return new SelectSeriesLabelProcess(
                        labelPlotDefinitionKey,
                        labelClosestPlot != null ? labelClosestPlot.Annotation.PlotKind : null,
                        labelSeriesAnnotation.Key,
                        labelPlotCategoryKey,
                        mode,
                        seriesLabel.Type,
                        anchorsChange);

                // Total labels follow the same rule as series: they need a plot ancestor and a
                // category key, or the method returns a null-wrapped Maybe.
                case TotalLabelSyntaxAnnotation totalLabel:
                    var plotAnnotation = nodePath.GetClosest<IPlotSyntaxAnnotation>();
                    if (plotAnnotation == null)
                    {
                        return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                    }

                    var p = plotAnnotation.Annotation;

                    var categoryKey = plotAnnotation.GetPlotCategoryKey();
                    if (!categoryKey.HasValue)
                    {
                        return new Maybe<IProcess<PlotSelectionResult, PlotSelection>>(null);
                    }

                    return new SelectTotalLabelProcess(p.Owner.PlotDefinitionKey, categoryKey.Value, totalLabel.Type, mode);

                case AxisTitleLabelAnnotation _:
                    // The axis of a title is read from the immediate parent node only, not from
                    // any further ancestor. Each step is chained through PipeMaybe, so a missing
                    // parent or annotation gives no process.
                    return new Maybe<ISyntaxNodePath>(nodePath.Parent).PipeMaybe(x => x.Current.Annotation).PipeMaybe(x =>
                    {
                        switch (x)
                        {
                            case ValueAxisAnnotation valueAxis:
                                if (valueAxis.Producer is PlotDefinitionProducer valueAxisProducer)
                                {
                                    // A value axis title needs the axis key as well, because a
                                    // plot can have several value axes, while the category axis
                                    // title is identified by the plot key alone.
                                    return new SelectValueAxisTitleProcess(valueAxis.ValueAxisKey, valueAxisProducer.PlotDefinitionKey);
                                }

                                break;

                            case CategoryAxisAnnotation categoryAxis:
                                if (categoryAxis.Producer is PlotDefinitionProducer categoryAxisProducer)
                                {
                                    return new SelectCategoryAxisTitleProcess(categoryAxisProducer.PlotDefinitionKey);
                                }

                                break;
                        }

                        return Maybe<IProcess<PlotSelectionResult, PlotSelection>>.Empty;
                    });

                case AxisBreakAnnotation axisBreak:
                    if (axisBreak.Producer is PlotDefinitionProducer axisBreakProducer)
                    {
                        // The whole break annotation is handed to the process, not just a key.
                        return new SelectOnlyAxisBreakProcess(axisBreakProducer.PlotDefinitionKey, axisBreak);
                    }

                    break;

                case LegendSeriesAnnotation legendSeries:
                    // Legend entries carry their own plot definition and series keys, so no
                    // producer check is made here.
                    return new SelectOnlyLegendSeriesProcess(legendSeries.PlotDefinitionKey, legendSeries.SeriesKey);

                // This case and the category axis case below apply when the axis itself is the hit
                // node. A click on an axis title reaches the same annotation types through the
                // parent lookup above.
                case ValueAxisAnnotation valueAxis:
                    if (valueAxis.Producer is PlotDefinitionProducer valueAxisProducer2)
                    {
                        return new SelectOnlyChartValueAxisProcess(valueAxisProducer2.PlotDefinitionKey, valueAxis.ValueAxisKey);
                    }

                    break;

                case CategoryAxisAnnotation categoryAxis:
                    if (categoryAxis.Producer is PlotDefinitionProducer categoryAxisProducer2)
                    {
                        return new SelectOnlyChartCategoryAxisProcess(categoryAxisProducer2.PlotDefinitionKey);
                    }

                    break;

                case ValueAxisLabelAnnotation valueAxisLabel:
                    if (valueAxisLabel.Producer is PlotDefinitionProducer valueAxisLabelProducer)
                    {
                        return new SelectValueAxisLabelProcess(valueAxisLabel.ValueAxisKey, valueAxisLabelProducer.PlotDefinitionKey);
                    }

                    break;
                case AuxiliaryLabelAnnotation auxiliaryLabel:
                {
                    // The producer is read through the ISyntaxNodeAnnotation interface and cast
                    // with as, so a producer of any other type leaves it null.
                    var producer = (auxiliaryLabel as ISyntaxNodeAnnotation).Producer as PlotDefinitionProducer;

                    if (producer is not null)
                    {
                        // The auxiliary type and key come from the closest
                        // IAuxiliarySyntaxAnnotation on the path, not from the label. The result
                        // is then re-typed to the process interface the method returns.
                        return new Maybe<IAuxiliarySyntaxAnnotation>(nodePath.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>()).PipeMaybe(x => new SelectOnlyAuxiliaryLabelProcess(producer.PlotDefinitionKey, x.AuxiliaryType, x.AuxiliaryKey, mode)).As<IProcess<PlotSelectionResult, PlotSelection>>();
                    }

                    break;
                }

                case IAuxiliarySyntaxAnnotation auxiliaryAnnotation:
                    {
                        var auxiliaryProducer = auxiliaryAnnotation.Producer as PlotDefinitionProducer;
                        if (auxiliaryProducer != null)
                        {
                            // Connectors also pass their from and to keys, and every other
                            // auxiliary kind falls back to the generic auxiliary selection.
                            return auxiliaryAnnotation switch
                            {
                                ConnectorAuxiliaryAnnotation connectorAuxiliary => new SelectConnectorAuxiliaryProcess(auxiliaryProducer.PlotDefinitionKey, connectorAuxiliary.AuxiliaryKey, connectorAuxiliary.FromKey, connectorAuxiliary.ToKey, mode),
                                _ => new SelectOnlyChartAuxiliaryProcess(auxiliaryProducer.PlotDefinitionKey, auxiliaryAnnotation.AuxiliaryType, auxiliaryAnnotation.AuxiliaryKey, mode),
                            };
                        }

                        break;
                    }
            }

            // Reached by every case that breaks and by any annotation type not listed above.
            return Maybe<IProcess<PlotSelectionResult, PlotSelection>>.Empty;
        }
    }
}
