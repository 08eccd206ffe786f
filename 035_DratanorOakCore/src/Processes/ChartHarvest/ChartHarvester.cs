/*
 * Turns a chart's syntax tree into vertical and horizontal plot results. Harvest reads a table by
 * looking up each cell's grid position, and HarvestPlots reads a chart by its plot categories.
 * Both turn every plot group they find into a ChartHarvestInternalResult, which is filed in a
 * bucket for its chart direction. Root category axes, gridlines and value axes are then added to
 * the same buckets. ToResult turns each direction's owner buckets into PlotVertical and
 * PlotHorizontal objects and collects their plot definition results. Every Add call must finish
 * before ToResult, because the result is built from whatever the buckets hold at that moment.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Color = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    /// <summary>
    /// Gathers harvested chart parts into at most two direction buckets. Only the static Harvest
    /// and HarvestPlots entry points create an instance, because the constructor is private.
    /// </summary>
    internal sealed class ChartHarvester
    {
        /// <summary>
        /// Files a value axis in the bucket for its plot group's direction, together with the
        /// clipping axis style chosen during harvesting.
        /// </summary>
        public void AddAxis(IPlotSyntaxAnnotation plotGroupAnnotation, ISyntaxNodePath nodePath, ValueAxisAnnotation valueAxisAnnotation, ClippingAxisStyle clippingAxisStyle)
        {
            var bucket = GetBucket(plotGroupAnnotation.ChartDirection);
            // When the producer is a PlotDefinitionProducer, the axis is filed under that
            // producer's Parent rather than the producer itself. Any code that looks up owners by
            // producer must follow the same rule.
            if (plotGroupAnnotation.Producer is PlotDefinitionProducer modifier)
            {
                bucket.AddAxis(modifier.Parent, plotGroupAnnotation, nodePath, valueAxisAnnotation, clippingAxisStyle);
            }
            else
            {
                bucket.AddAxis(plotGroupAnnotation.Producer, plotGroupAnnotation, nodePath, valueAxisAnnotation, clippingAxisStyle);
            }
        }

        /// <summary>
        /// Files the category label of a chart category under the chart's own producer, at the
        /// category's index.
        /// </summary>
        private void AddCategoryLabel(ChartAnnotation annotation, int categoryIndex, ISyntaxNodePath nodePath)
        {
            GetBucket(annotation.ChartDirection).AddCategoryLabel(annotation.Producer, categoryIndex, nodePath);
        }

        /// <summary>
        /// Files a category axis visual using the same owner rule as AddAxis. A
        /// PlotDefinitionProducer is replaced by its Parent.
        /// </summary>
        public void AddCategoryAxis(CategoryAxisAnnotation categoryAxisAnnotation, CategoryAxisVisual categoryAxisVisual)
        {
            var bucket = GetBucket(categoryAxisAnnotation.ChartDirection);
            if (categoryAxisAnnotation.Producer is PlotDefinitionProducer modifier)
            {
                bucket.AddCategoryAxis(modifier.Parent, categoryAxisVisual);
            }
            else
            {
                bucket.AddCategoryAxis(categoryAxisAnnotation.Producer, categoryAxisVisual);
            }
        }

        /// <summary>
        /// Files a gridline under its annotation's producer in the bucket for its direction.
        /// </summary>
        private void AddGridline(ISyntaxNodePath path, GridlineAnnotation gridlineAnnotation)
        {
            GetBucket(gridlineAnnotation.ChartDirection).AddGridline(gridlineAnnotation.Producer, path, gridlineAnnotation);
        }

        /// <summary>
        /// The single entry point for harvested plot groups. The group's ChartDirection decides
        /// which bucket receives it.
        /// </summary>
        public void Add(ChartHarvestInternalResult chartNode)
        {
            GetBucket(chartNode.Annotation.ChartDirection).Add(chartNode);
        }

        /// <summary>
        /// Builds a category axis visual from three things: a node identifier made of producer and
        /// path, the style resolved from the node's properties, and rendering options that depend
        /// on the kind of axis configuration.
        /// </summary>
        private static CategoryAxisVisual CreateCategoryAxisVisualDefinition(ISyntaxNodePath nodePath, CategoryAxisAnnotation categoryAxisAnnotation, ISyntaxPackageResult properties)
        {
            var identifier = new SyntaxNodeIdentifier(categoryAxisAnnotation.Producer, nodePath);
            var categoryAxisStyle = ResolveCategoryAxisStyle(nodePath, properties);

            // Only a plain CategoryAxisConfiguration can turn on gridlines. Value and date
            // configurations can switch labels on or off, but they never produce gridlines. Any
            // other configuration type throws NotImplementedException.
            var renderingOptions = categoryAxisAnnotation.CategoryAxisConfiguration switch
            {
                CategoryAxisConfiguration config
                    => ResolveRenderingOptions(config.ShowLabels, config.GridLines.ShowGridlines),

                ValueCategoryAxisConfiguration config
                    => config.ShowLabels ? CategoryAxisRenderingOptions.Labels : CategoryAxisRenderingOptions.None,

                DateCategoryAxisConfiguration config
                    => config.ShowLabels ? CategoryAxisRenderingOptions.Labels : CategoryAxisRenderingOptions.None,

                _ => throw new NotImplementedException($"{categoryAxisAnnotation.CategoryAxisConfiguration.GetType().Name} is not implemented.")
            };

            return new CategoryAxisVisual(categoryAxisStyle, renderingOptions, identifier);
        }

        /// <summary>
        /// Maps a table cell's row and column onto category and vector indices, depending on the
        /// chart direction. It then captures every series directly under the plot group, together
        /// with its data value and key.
        /// </summary>
        private static ChartHarvestInternalResult CreateChartNode(ISyntaxNodePath cellNodePath, int rowIndex, int columnIndex, ISyntaxNodePath plotGroupPath, IPlotSyntaxAnnotation plotSyntaxAnnotation,
                                                          ISyntaxPackageResult properties)
        {
            // The cell node must carry a CellSyntaxAnnotation; otherwise the cast throws
            // InvalidCastException.
            var structureIndex = ((CellSyntaxAnnotation)cellNodePath.Current.Annotation).StructureKey;

            int categoryIndex;
            int vectorIndex;

            StructureDimensionKey structureDimensionKey;
            // For a vertical chart, rows are categories and columns are vectors. A cell at row 2
            // and column 1 gives categoryIndex 2 and vectorIndex 1, and the row key is used. For a
            // horizontal chart the same cell gives categoryIndex 1 and vectorIndex 2, and the
            // column key is used.
            switch (plotSyntaxAnnotation.ChartDirection)
            {
                case ChartDirection.Vertical:
                    categoryIndex         = rowIndex;
                    vectorIndex           = columnIndex;
                    structureDimensionKey = structureIndex.RowKey;
                    break;
                case ChartDirection.Horizontal:
                    categoryIndex         = columnIndex;
                    vectorIndex           = rowIndex;
                    structureDimensionKey = structureIndex.ColumnKey;
                    break;
                // Only the two known directions are mapped. Any other enum value stops harvesting
                // here.
                default: throw new InvalidOperationException("Unknown chart direction");
            }

            // Series stay in the order GetDirectDescendents yields them. CreateDataPoints later
            // uses that position as the series index.
            var series = plotGroupPath
                         .GetDirectDescendents<IPlotSeriesAnnotation>()
                         .Select(seriesPath =>
                         {
                             var itemData = properties.GetDataValue(seriesPath);
                             var annotation = (IPlotSeriesAnnotation)seriesPath.Current.Annotation;
                             return new SeriesHarvestInternalResult(seriesPath, itemData, annotation.Key);
                         })
                         .ToImmutableArray();

            return new ChartHarvestInternalResult(plotGroupPath, plotSyntaxAnnotation, vectorIndex, structureDimensionKey, categoryIndex, series);
        }

        /// <summary>
        /// Assembles one horizontal plot from a plot group bucket. Each vector bucket becomes one
        /// PlotVectorHorizontal, and all vectors share the group's value axis visuals, clipping
        /// style and gridlines.
        /// </summary>
        private static PlotHorizontal CreatePlotHorizontal(PlotGroupBucket groupBucket, PlotGroupBuilderResult plotGroupBuilderResult, ICategoryAxisDefinition categoryAxisDefinition,
                                                              Maybe<CategoryAxisVisual> categoryAxisVisual)
        {
            var group = groupBucket.PlotGroup;

            var plots                = ImmutableArray.CreateBuilder<PlotVectorHorizontal>(groupBucket.Count);
            var primaryValueVisual   = plotGroupBuilderResult.PrimaryValueAxisVisual;
            var secondaryValueVisual = plotGroupBuilderResult.SecondaryValueAxisVisual;
            var clippingAxisStyle    = groupBucket.ClippingAxisStyle;
            var gridlines            = plotGroupBuilderResult.GridlineVisual;

            foreach (var vectorBucket in groupBucket.VectorBuckets)
            {
                // Each vector gets only the auxiliaries whose VectorDimensionIndex matches its own
                // DimensionIndex. Auxiliaries that match no vector are dropped.
                var auxiliaries = plotGroupBuilderResult.PlotBuilderResult
                                                        .Auxiliaries
                                                        .Where(x => x.VectorDimensionIndex == vectorBucket.DimensionIndex)
                                                        .Select(x => x.Auxiliary)
                                                        .ToImmutableArray();

                var plotVectors = CreatePlotVectorsHorizontal(vectorBucket, group, auxiliaries,
                                                                    primaryValueVisual, secondaryValueVisual,
                                                                    clippingAxisStyle, gridlines);
                plots.Add(plotVectors);
            }

            var vectors      = plots.ToImmutable();
            var valueAxis    = groupBucket.CreateValueAxisDefinition();
            // Rewraps the concrete CategoryAxisVisual as a Maybe of the interface type that
            // PlotHorizontal expects. An empty input stays empty.
            var categoryAxis = categoryAxisVisual.HasValue ? new Maybe<ICategoryAxisVisual>(categoryAxisVisual.Value) : Maybe<ICategoryAxisVisual>.Empty;

            return new PlotHorizontal(vectors, group.PlotKind, valueAxis, categoryAxisDefinition, categoryAxis, group.Owner);
        }

        /// <summary>
        /// Builds one horizontal plot vector from its categories in bucket order. The attributes
        /// are the group's, merged with the vector's, and the renderer is chosen by the group's
        /// plot kind.
        /// </summary>
        private static PlotVectorHorizontal CreatePlotVectorsHorizontal(PlotVectorBucket vectorBucket,
                                                                               IPlotSyntaxAnnotation group,
                                                                               ImmutableArray<IPlotAuxiliary> auxiliaries,
                                                                               Maybe<IValueAxisVisual> primaryValueAxis, Maybe<IValueAxisVisual> secondaryValueAxis,
                                                                               ClippingAxisStyle clippingAxisStyle,
                                                                               Maybe<GridlineVisual> gridlines)
        {
            // The builder starts with room for vectorBucket.Count entries, so a count that matches
            // Categories avoids regrowing.
            var categoryBuilder = ImmutableArray.CreateBuilder<Category>(vectorBucket.Count);
            foreach (var category in vectorBucket.Categories)
            {
                categoryBuilder.Add(category);
            }

            var categories = categoryBuilder.ToImmutable();

            var attribute = group.Attributes;
            // Vector attributes are merged into the group's only when present. Union drops pairs
            // that are exactly equal. If both sides share a key with different values, both pairs
            // survive the union and ToImmutableDictionary throws.
            if (vectorBucket.Attributes.HasValue)
            {
                attribute = attribute.Union(vectorBucket.Attributes.Value).ToImmutableDictionary();
            }

            var renderPlotVectors = PlotVectorHorizontal.GetRenderer(group.PlotKind);
            return new PlotVectorHorizontal(vectorBucket.DimensionIndex, categories,
                                                primaryValueAxis, secondaryValueAxis,
                                                auxiliaries, renderPlotVectors,
                                                attribute,
                                                clippingAxisStyle, gridlines);
        }

        /// <summary>
        /// The vertical twin of CreatePlotVectorsHorizontal. It has the same category copy,
        /// attribute merge and renderer choice, and only the vector type differs.
        /// </summary>
        private static PlotVectorVertical CreatePlotVectorsVertical(PlotVectorBucket vectorBucket,
                                                                           IPlotSyntaxAnnotation group,
                                                                           ImmutableArray<IPlotAuxiliary> auxiliaries,
                                                                           Maybe<IValueAxisVisual> primaryAxisVisual, Maybe<IValueAxisVisual> secondaryAxisVisual,
                                                                           ClippingAxisStyle clippingAxisStyle,
                                                                           Maybe<GridlineVisual> gridlines)
        {
            var categoryBuilder = ImmutableArray.CreateBuilder<Category>(vectorBucket.Count);
            foreach (var category in vectorBucket.Categories)
            {
                categoryBuilder.Add(category);
            }

            var categories = categoryBuilder.ToImmutable();

            var attribute = group.Attributes;
            // Uses the same merge rule as the horizontal case: a key shared with a different value
            // makes ToImmutableDictionary throw.
            if (vectorBucket.Attributes.HasValue)
            {
                attribute = attribute.Union(vectorBucket.Attributes.Value).ToImmutableDictionary();
            }

            var renderPlotVectors = PlotVectorVertical.GetRenderer(group.PlotKind);
            return new PlotVectorVertical(vectorBucket.DimensionIndex, categories,
                                              primaryAxisVisual, secondaryAxisVisual,
                                              auxiliaries, renderPlotVectors,
                                              attribute,
                                              clippingAxisStyle, gridlines);
        }

        /// <summary>
        /// The vertical twin of CreatePlotHorizontal. It builds one PlotVectorVertical for each
        /// vector bucket and wraps them with the value axis definition, the category axis and the
        /// group owner.
        /// </summary>
        private static PlotVertical CreatePlotVertical(PlotGroupBucket groupBucket, PlotGroupBuilderResult plotGroupBuilderResult, ICategoryAxisDefinition categoryAxisDefinition, Maybe<CategoryAxisVisual> categoryAxisVisual)
        {
            var group = groupBucket.PlotGroup;

            var plots                = ImmutableArray.CreateBuilder<PlotVectorVertical>(groupBucket.Count);
            var primaryValueVisual   = plotGroupBuilderResult.PrimaryValueAxisVisual;
            var secondaryValueVisual = plotGroupBuilderResult.SecondaryValueAxisVisual;
            var clippingAxisStyle    = groupBucket.ClippingAxisStyle;
            var gridlines            = plotGroupBuilderResult.GridlineVisual;

            foreach (var vectorBucket in groupBucket.VectorBuckets)
            {
                // Filters auxiliaries by vector dimension index, as in the horizontal path.
                var auxiliaries = plotGroupBuilderResult.PlotBuilderResult
                                                        .Auxiliaries
                                                        .Where(x => x.VectorDimensionIndex == vectorBucket.DimensionIndex)
                                                        .Select(x => x.Auxiliary)
                                                        .ToImmutableArray();

                var plotVectors = CreatePlotVectorsVertical(vectorBucket, group, auxiliaries,
                                                           primaryValueVisual, secondaryValueVisual,
                                                           clippingAxisStyle, gridlines);
                plots.Add(plotVectors);
            }

            var vectors      = plots.ToImmutable();
            var valueAxis    = groupBucket.CreateValueAxisDefinition();
            // An empty visual here means either that the owner has no category axis or that an
            // earlier group of the same owner already took it.
            var categoryAxis = categoryAxisVisual.HasValue ? new Maybe<ICategoryAxisVisual>(categoryAxisVisual.Value) : Maybe<ICategoryAxisVisual>.Empty;

            return new PlotVertical(vectors, group.PlotKind, valueAxis, categoryAxisDefinition, categoryAxis, group.Owner);
        }

        /// <summary>
        /// Places each direct cell child of the table into a grid indexed [column, row], sized from
        /// the table's column and row counts. Positions without a cell stay null. Two cells with
        /// the same coordinates leave only the later one. An index outside the counts throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static ISyntaxNodePath[,] CreateStructuredCellNodeMatrix(ISyntaxNodePath tablePath, TableObjectSyntaxAnnotation tableAnnotation)
        {
            var cellNodeMatrix = new ISyntaxNodePath[tableAnnotation.Columns.Count, tableAnnotation.Rows.Count];
            foreach (var cellNode in tablePath.GetDirectDescendents<CellSyntaxAnnotation>())
            {
                var annotate = (CellSyntaxAnnotation)cellNode.Current.Annotation;
                cellNodeMatrix[annotate.ColumnIndex, annotate.RowIndex] = cellNode;
            }

            return cellNodeMatrix;
        }

        /// <summary>
        /// Produces one data point for each series in a harvested chart node. A node with no series
        /// gives an empty array.
        /// </summary>
        public static ChartDataPointInternalResult[] CreateDataPoints(ChartHarvestInternalResult result, IPlotSyntaxAnnotation groupAnnotation,
                                                                      IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
                                                                      ISyntaxPackageResult properties)
        {
            var results           = new List<ChartDataPointInternalResult>();
            var structureKeyIndex = result.StructureDimensionKey;
            var categoryKeyIndex  = result.CategoryIndex;

            // seriesIndex is the series' position in result.Series, and it is stored on each data
            // point alongside the shared vector, structure and category indices.
            var seriesIndex = 0;
            while (seriesIndex < result.Series.Length)
            {
                var            seriesResult     = result.Series[seriesIndex];
                var            seriesPath     = seriesResult.SeriesPath;
                var            seriesAnnotation = (IPlotSeriesAnnotation)seriesPath.Current.Annotation;
                var            valueSourceKey   = seriesResult.ValueSourceItemKey;
                // The style depends on the group's plot kind and direction, so plot kinds that are
                // not supported throw here for every series.
                IChartElementStyle style        = CreateElementStyle(groupAnnotation.PlotKind, seriesPath, groupAnnotation, seriesAnnotation, properties, groupAnnotation.ChartDirection);
                // The null-conditional leaves value null when the property system gives no number
                // for the series.
                var            value            = properties.GetDataValueAsNumber(seriesPath)?.Value;
                Maybe<ChartLabel> label         = GetChartLabelForSeries(seriesPath, textFlowSyntaxRenderer, properties);

                results.Add(new ChartDataPointInternalResult(seriesPath, result.VectorIndex, structureKeyIndex, valueSourceKey, categoryKeyIndex, seriesIndex, value, style, label));
                ++seriesIndex;
            }

            return results.ToArray();
        }

        /// <summary>
        /// Resolves drawing properties for one series from its first PlotSeriesGraphicsAnnotation
        /// child and, where markers apply, from its first PlotMarkerGraphicsAnnotation child. It
        /// then packs them into the style type for the plot kind.
        /// </summary>
        public static IChartElementStyle CreateElementStyle(PlotKind plotKind, ISyntaxNodePath plotSeriesPath, IPlotSyntaxAnnotation plotAnnotation, IPlotSeriesAnnotation seriesAnnotation,
                                                            ISyntaxPackageResult properties, ChartDirection chartDirection)
        {
            // When the series has no graphics child, FirstOrDefault gives null, and that null is
            // what ResolveValue receives below.
            var seriesPathDescendentFirst = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().FirstOrDefault();

            switch (plotKind)
            {
                case PlotKind.AreaPlot:
                case PlotKind.Stacked100AreaPlot:
                {
                    var zOrder = properties.ResolveValue<int, ZOrderProperty>(seriesPathDescendentFirst);
                    var fill   = properties.ResolveValue<Color, FillProperty  >(seriesPathDescendentFirst);

                    var markerPathDescendentFirst = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().FirstOrDefault();
                    var markerKind                = properties.ResolveValue<MarkerKind, MarkerKindProperty>(markerPathDescendentFirst);
                    var markerFill                = properties.ResolveValue<Color, FillProperty      >(markerPathDescendentFirst);
                    var markerWidth               = properties.ResolveValue<ModableLength, WidthProperty >(markerPathDescendentFirst);
                    var markerHeight              = properties.ResolveValue<ModableLength, HeightProperty>(markerPathDescendentFirst);

                    // The default marker size is twice the graphical unit size for markers, and it
                    // is used only when neither dimension is set.
                    var unitSize = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
                    // Width is adjusted first, so the height step sees the adjusted width. If both
                    // are Automatic, width becomes Absolute(unitSize), and height then copies that
                    // width. If the width is absolute 4 and the height Automatic, both end up 4.
                    markerWidth  = MarkerSizeAdjustMode(markerWidth, markerHeight, unitSize);
                    markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, unitSize);

                    // Casting Length to uint drops any fractional part, so a marker 5.7 units wide
                    // becomes 5.
                    return new AreaPlotElementStyle(fill, markerKind, markerFill, (uint)markerWidth.Length, (uint)markerHeight.Length, zOrder);
                }
                case PlotKind.LinePlot:
                {
                    var zOrder    = properties.ResolveValue<int, ZOrderProperty      >(seriesPathDescendentFirst);
                    var fill      = properties.ResolveValue<Color, FillProperty      >(seriesPathDescendentFirst);
                    var thickness = properties.ResolveValue<double, LineThicknessProperty>(seriesPathDescendentFirst);
                    var line      = properties.ResolveValue<Line, LineProperty         >(seriesPathDescendentFirst);

                    var markerPathDescendentFirst = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().FirstOrDefault();
                    var markerKind                = properties.ResolveValue<MarkerKind, MarkerKindProperty>(markerPathDescendentFirst);
                    var markerFill                = properties.ResolveValue<Color, FillProperty      >(markerPathDescendentFirst);
                    var markerWidth               = properties.ResolveValue<ModableLength, WidthProperty >(markerPathDescendentFirst);
                    var markerHeight              = properties.ResolveValue<ModableLength, HeightProperty>(markerPathDescendentFirst);

                    // Line markers use the same sizing rule as area markers, including the doubled
                    // unit size and the width-first adjustment.
                    var unitSize = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
                    markerWidth  = MarkerSizeAdjustMode(markerWidth, markerHeight, unitSize);
                    markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, unitSize);

                    var smooth = false;
                    // Smoothing is on only when the group's attributes hold
                    // "Attribute_Smooth_Line" as a bool true. A missing key or a value of another
                    // type leaves it false.
                    if (plotAnnotation.Attributes.TryGetValue("Attribute_Smooth_Line", out var smoothObject))
                    {
                        if (smoothObject is bool smoothValue)
                        {
                            smooth = smoothValue;
                        }
                    }

                    return new LinePlotElementStyle(fill, thickness, markerKind, markerFill, (uint)markerWidth.Length, (uint)markerHeight.Length, line, smooth, zOrder);
                }
                case PlotKind.FunnelPlot:
                {
                    var zOrder = properties.ResolveValue<int, ZOrderProperty   >(seriesPathDescendentFirst);
                    var fill   = properties.ResolveValue<Color, FillProperty   >(seriesPathDescendentFirst);
                    return new FunnelPlotElementStyle(fill, seriesAnnotation.LabelPlacement, zOrder);
                }
                // A waterfall borrows another kind's style by direction. Horizontal uses the
                // column branch, which reads WidthProperty. Vertical uses the bar branch, which
                // reads HeightProperty. Any other direction falls through to the default and
                // throws.
                case PlotKind.Waterfall:
                    if (chartDirection == ChartDirection.Horizontal)
                    {
                        goto case PlotKind.ClusteredColumn;
                    }
                    else if (chartDirection == ChartDirection.Vertical)
                    {
                        goto case PlotKind.ClusteredBar;
                    }

                    goto default;
                // Column kinds pass the resolved width as the first BarPlotElementStyle argument.
                case PlotKind.StackedColumn:
                case PlotKind.Stacked100Column:
                case PlotKind.ClusteredColumn:
                {
                    var zOrder       = properties.ResolveValue<int, ZOrderProperty       >(seriesPathDescendentFirst);
                    var fill         = properties.ResolveValue<Color, FillProperty       >(seriesPathDescendentFirst);
                    var width        = properties.ResolveValue<ModableLength, WidthProperty>(seriesPathDescendentFirst);
                    var borderColor  = properties.ResolveValue<Color, BorderColorProperty>(seriesPathDescendentFirst);
                    var borderWidth  = properties.ResolveValue<double, BorderThicknessProperty>(seriesPathDescendentFirst);

                    return new BarPlotElementStyle(width, fill, borderColor, borderWidth, zOrder);
                }
                // Bar kinds build the same BarPlotElementStyle type, but their first argument is
                // the resolved height instead of a width.
                case PlotKind.Stacked100Bar:
                case PlotKind.ClusteredBar:
                case PlotKind.Bar:
                {
                    var zOrder       = properties.ResolveValue<int, ZOrderProperty       >(seriesPathDescendentFirst);
                    var fill         = properties.ResolveValue<Color, FillProperty       >(seriesPathDescendentFirst);
                    var height       = properties.ResolveValue<ModableLength, HeightProperty>(seriesPathDescendentFirst);
                    var borderColor  = properties.ResolveValue<Color, BorderColorProperty>(seriesPathDescendentFirst);
                    var borderWidth  = properties.ResolveValue<double, BorderThicknessProperty>(seriesPathDescendentFirst);

                    return new BarPlotElementStyle(height, fill, borderColor, borderWidth, zOrder);
                }
                default: throw new NotSupportedException($"{plotKind.GetType().Name} is not supported.");
            }
        }

        /// <summary>
        /// Builds a label for a total value by handing the value, the node path and the text flow
        /// renderer to ChartLabelFactory.Create.
        /// </summary>
        public static Maybe<ChartLabel> CreateTotalLabel(double value, ISyntaxNodePath nodePath, ISyntaxNodeProducer owner, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> renderer, ISyntaxPackageResult properties)
        {
            return ChartLabelFactory.Create(nodePath, value, renderer.AsRenderer(), properties);
        }

        /// <summary>
        /// Looks for a SeriesLabelAnnotation at any depth below the series, not just among direct
        /// children. The first one found is passed to ChartLabelFactory.Create through PipeMaybe.
        /// </summary>
        public static Maybe<ChartLabel> GetChartLabelForSeries(ISyntaxNodePath seriesPath, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
                                                               ISyntaxPackageResult properties)
        {
            return seriesPath.GetDescendents<SeriesLabelAnnotation>().MaybeFirst().PipeMaybe(x => ChartLabelFactory.Create(x, textFlowSyntaxRenderer.AsRenderer(), properties));
        }

        /// <summary>
        /// Harvests a chart laid out in a table. It visits the cell grid column by column and,
        /// within each column, row by row. It adds one chart node for each cell that holds a plot
        /// group, and then adds the root-level axes, gridlines and value axes.
        /// </summary>
        public static PlotHarvestResult Harvest(ISyntaxNodePath tableNodePath, TableObjectSyntaxAnnotation tableAnnotation,
                                                StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
                                                ISyntaxPackageResult properties)
        {
            var cellNodeMatrix = CreateStructuredCellNodeMatrix(tableNodePath, tableAnnotation);
            var builder        = new ChartHarvester(structureKeyIndexMap, textFlowSyntaxRenderer, properties);

            // One clipping style is kept for the whole table. Each plot group that has a clipping
            // axis child replaces it, so the last one met in column-major order applies to every
            // value axis added below.
            var clippingAxisStyle = ClippingAxisStyle.Default;
            for (var columnIndex = 0; columnIndex < tableAnnotation.Columns.Count; columnIndex++)
            {
                for (var rowIndex = 0; rowIndex < tableAnnotation.Rows.Count; rowIndex++)
                {
                    var cellNodePath = cellNodeMatrix[columnIndex, rowIndex];
                    // Grid positions that have no cell are skipped.
                    if (cellNodePath == null)
                    {
                        continue;
                    }

                    // Only the first plot group under a cell is harvested. Any further groups in
                    // the same cell are ignored.
                    var plotGroupPath = cellNodePath.GetDirectDescendents<IPlotSyntaxAnnotation>().FirstOrDefault();
                    if (plotGroupPath == null)
                    {
                        continue;
                    }

                    var plotSyntaxAnnotation   = (IPlotSyntaxAnnotation)plotGroupPath.Current.Annotation;
                    var clippingAxisAnnotation = ((ISyntaxNodePath)plotGroupPath).GetDirectDescendents<ClippingAxisSyntaxAnnotation>().MaybeFirst();
                    if (clippingAxisAnnotation.HasValue)
                    {
                        clippingAxisStyle = ResolveClippedAxisStyle(clippingAxisAnnotation.Value, properties);
                    }

                    var chartNode = CreateChartNode(cellNodePath, rowIndex, columnIndex, plotGroupPath, plotSyntaxAnnotation, properties);
                    builder.Add(chartNode);
                }
            }

            // Root nodes and value axes are added after all cells, so the clipping style they use
            // is already final.
            HarvestRootNodes(tableNodePath, builder, properties);
            foreach (var valueAxisPath in tableNodePath.GetDirectDescendents<ValueAxisAnnotation>())
            {
                var valueAxisAnnotation = (ValueAxisAnnotation)valueAxisPath.Current.Annotation;
                builder.AddAxis(valueAxisAnnotation.PlotSyntaxAnnotation, valueAxisPath, valueAxisAnnotation, clippingAxisStyle);
            }

            return builder.ToResult();
        }

        /// <summary>
        /// Harvests a chart whose structure is given as plot categories instead of table cells. For
        /// each category it adds at most one category label, plus one chart node for every plot
        /// group under it.
        /// </summary>
        internal static PlotHarvestResult HarvestPlots(ISyntaxNodePath path, ChartAnnotation chartAnnotation,
                                                       StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
                                                       ISyntaxPackageResult properties)
        {
            var builder = new ChartHarvester(structureKeyIndexMap, textFlowSyntaxRenderer, properties);

            var clippingAxisStyle = ClippingAxisStyle.Default;
            foreach (var plotCategoryPath in path.GetDirectDescendents<PlotCategoryAnnotation>())
            {
                var plotCategoryAnnotation = (PlotCategoryAnnotation)plotCategoryPath.Current.Annotation;

                var dimensionIndex  = plotCategoryAnnotation.StructureDimensionKey;
                // The label is added only when MaybeExclusive yields a value.
                var labelPathOption = plotCategoryPath.GetDirectDescendents<CategoryLabelAnnotation>().MaybeExclusive();
                if (labelPathOption.HasValue)
                {
                    builder.AddCategoryLabel(chartAnnotation, plotCategoryAnnotation.CategoryIndex, labelPathOption.Value);
                }

                // Each plot group under a category may replace the shared clipping style. As in
                // Harvest, the last replacement applies to every value axis.
                foreach (var modifierPath in plotCategoryPath.GetDirectDescendents<IPlotSyntaxAnnotation>())
                {
                    var groupAnnotation       = (IPlotSyntaxAnnotation)modifierPath.Current.Annotation;
                    var clippingAxisAnnotation = modifierPath.GetDirectDescendents<ClippingAxisSyntaxAnnotation>().MaybeFirst();
                    if (clippingAxisAnnotation.HasValue)
                    {
                        clippingAxisStyle = ResolveClippedAxisStyle(clippingAxisAnnotation.Value, properties);
                    }

                    var plotPaths = modifierPath.GetDirectDescendents<IPlotSeriesAnnotation>();
                    var plotItems = ImmutableArray.CreateBuilder<SeriesHarvestInternalResult>();
                    foreach (var plotPath in plotPaths)
                    {
                        var itemData = properties.GetDataValue(plotPath);
                        var key      = ((IPlotSeriesAnnotation)plotPath.Current.Annotation).Key;
                        plotItems.Add(new SeriesHarvestInternalResult(plotPath, itemData, key));
                    }

                    // The vector index is fixed at 0 here. All plot groups under a category share
                    // that category's dimension key and index.
                    var harvestResult = new ChartHarvestInternalResult(modifierPath, groupAnnotation, 0, dimensionIndex, plotCategoryAnnotation.CategoryIndex, plotItems.ToImmutableArray());
                    builder.Add(harvestResult);
                }
            }

            // As in Harvest, root nodes and value axes are added only after every category has
            // been processed.
            HarvestRootNodes(path, builder, properties);
            foreach (var valueAxisPath in path.GetDirectDescendents<ValueAxisAnnotation>())
            {
                var valueAxisAnnotation = (ValueAxisAnnotation)valueAxisPath.Current.Annotation;
                builder.AddAxis(valueAxisAnnotation.PlotSyntaxAnnotation, valueAxisPath, valueAxisAnnotation, clippingAxisStyle);
            }

            return builder.ToResult();
        }

        /// <summary>
        /// Adds the category axes and gridlines found directly under the root path. Each category
        /// axis gets its visual built here before it is filed.
        /// </summary>
        private static void HarvestRootNodes(ISyntaxNodePath rootPath, ChartHarvester builder, ISyntaxPackageResult properties)
        {
            foreach (var node in rootPath.GetDirectDescendents<CategoryAxisAnnotation>())
            {
                var axisAnnotation = (CategoryAxisAnnotation)node.Current.Annotation;
                var visual       = CreateCategoryAxisVisualDefinition(node, axisAnnotation, properties);
                builder.AddCategoryAxis(axisAnnotation, visual);
            }

            foreach (var gridlinePath in rootPath.GetDirectDescendents<GridlineAnnotation>())
            {
                var gridlineAnnotation = (GridlineAnnotation)gridlinePath.Current.Annotation;
                builder.AddGridline(gridlinePath, gridlineAnnotation);
            }
        }

        /// <summary>
        /// Picks a marker dimension. A set value of a (any state other than Undefined, Automatic or
        /// External) is kept. Otherwise a set b is copied, and if b is also unset, the result is
        /// Absolute(unitSize).
        /// </summary>
        private static ModableLength MarkerSizeAdjustMode(ModableLength a, ModableLength b, double unitSize)
        {
            switch (a.State)
            {
                case ModableLengthState.Undefined:
                case ModableLengthState.Automatic:
                case ModableLengthState.External:
                {
                    if (b.State is ModableLengthState.Undefined or ModableLengthState.Automatic or ModableLengthState.External)
                    {
                        return ModableLength.Absolute(unitSize);
                    }

                    return b;
                }

                default: return a;
            }
        }

        /// <summary>
        /// Creates a direction's bucket the first time it is asked for and reuses it afterwards.
        /// The array has two slots, so the direction's byte value must be 0 or 1, or the index
        /// throws.
        /// </summary>
        private ChartDirectionBucket GetBucket(ChartDirection direction)
        {
            var index = (byte)direction;
            if (_buckets[index] != null)
            {
                return _buckets[index];
            }

            // Every bucket gets the same key map, renderer and property source, all taken from
            // this harvester's fields.
            return _buckets[index] = new ChartDirectionBucket(_structureKeyIndexMap, _textFlowSyntaxRenderer, _properties);
        }

        /// <summary>
        /// Reads the category axis's z-order, fill, tick mark position and line thickness from the
        /// axis node itself.
        /// </summary>
        private static CategoryAxisStyle ResolveCategoryAxisStyle(ISyntaxNodePath nodePath, ISyntaxPackageResult properties)
        {
            var zOrderProperty      = properties.ResolveValue<int, ZOrderProperty     >(nodePath);
            var fillProperty        = properties.ResolveValue<Color, FillProperty      >(nodePath);
            var tickmarkProperty    = properties.ResolveValue<TickmarkPosition, TickmarkPositionProperty>(nodePath);
            var lineThicknessProperty = properties.ResolveValue<double, LineThicknessProperty>(nodePath);

            return new CategoryAxisStyle(fillProperty, tickmarkProperty, lineThicknessProperty, zOrderProperty);
        }

        /// <summary>
        /// Reads fill, line and z-order from the clipping axis node. These values replace the
        /// ClippingAxisStyle.Default that each harvest starts with.
        /// </summary>
        private static ClippingAxisStyle ResolveClippedAxisStyle(ISyntaxNodePath nodePath, ISyntaxPackageResult properties)
        {
            var zOrderProperty  = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var brush           = properties.ResolveValue<Color, FillProperty>(nodePath);
            var line            = properties.ResolveValue<Line, LineProperty>(nodePath);

            return new ClippingAxisStyle(brush, line, zOrderProperty);
        }

        /// <summary>
        /// Combines the two switches into flags. Both true gives Gridlines | Labels, and both false
        /// gives None.
        /// </summary>
        private static CategoryAxisRenderingOptions ResolveRenderingOptions(bool showMajorLabels, bool showGridLines)
        {
            var renderingOptions = CategoryAxisRenderingOptions.None;
            if (showGridLines)
            {
                renderingOptions |= CategoryAxisRenderingOptions.Gridlines;
            }

            if (showMajorLabels)
            {
                renderingOptions |= CategoryAxisRenderingOptions.Labels;
            }

            return renderingOptions;
        }

        /// <summary>
        /// Turns the horizontal bucket into plots, one per plot group bucket inside each owner
        /// bucket. It also appends each group's plot definition result to the shared builder. With
        /// no horizontal bucket, nothing is appended.
        /// </summary>
        private ImmutableArray<PlotHorizontal> ToHorizontalPlots(ImmutableArray<IPlotDefinitionResult>.Builder plotDefinitionResults)
        {
            var bucket = _buckets[(int)ChartDirection.Horizontal];
            if (bucket == null)
            {
                return ImmutableArray<PlotHorizontal>.Empty;
            }

            var results = ImmutableArray.CreateBuilder<PlotHorizontal>();

            foreach (var buckets in bucket.OwnerBucket)
            {
                var categoryAxisVisual = buckets.CategoryAxisVisual;
                foreach (var groupBucket in buckets.PlotGroupBuckets)
                {
                    var groupResult             = groupBucket.ToResult();
                    var plotCategoryAxisDefinition = buckets.CreatePlotCategoryAxisDefinition(groupBucket.PlotGroup);

                    plotDefinitionResults.Add(groupResult.PlotBuilderResult.PlotDefinitionResult);
                    results.Add(CreatePlotHorizontal(groupBucket, groupResult, plotCategoryAxisDefinition, categoryAxisVisual));
                    // Only the first group of each owner receives the owner's category axis
                    // visual, so the axis is attached once per owner rather than once per group.
                    categoryAxisVisual = Maybe<CategoryAxisVisual>.Empty;
                }
            }

            return results.ToImmutable();
        }

        /// <summary>
        /// Vertical plots are built first, so the plot definition results list every vertical
        /// definition before any horizontal one.
        /// </summary>
        private PlotHarvestResult ToResult()
        {
            var plotDefinitionResults = ImmutableArray.CreateBuilder<IPlotDefinitionResult>();
            var verticalPlots         = ToVerticalPlots(plotDefinitionResults);
            var horizontalPlots       = ToHorizontalPlots(plotDefinitionResults);

            return new PlotHarvestResult(verticalPlots, horizontalPlots, plotDefinitionResults.ToImmutable());
        }

        /// <summary>
        /// The vertical twin of ToHorizontalPlots. Here the plot definition result is appended
        /// before the category axis definition is created, and the result order is the same.
        /// </summary>
        private ImmutableArray<PlotVertical> ToVerticalPlots(ImmutableArray<IPlotDefinitionResult>.Builder plotDefinitionResults)
        {
            var bucket = _buckets[(int)ChartDirection.Vertical];
            if (bucket == null)
            {
                return ImmutableArray<PlotVertical>.Empty;
            }

            var results = ImmutableArray.CreateBuilder<PlotVertical>();

            foreach (var buckets in bucket.OwnerBucket)
            {
                var categoryAxisVisual = buckets.CategoryAxisVisual;

                foreach (var groupBucket in buckets.PlotGroupBuckets)
                {
                    var plotGroupBuilderResult = groupBucket.ToResult();
                    plotDefinitionResults.Add(plotGroupBuilderResult.PlotBuilderResult.PlotDefinitionResult);
                    var plotCategoryAxisDefinition = buckets.CreatePlotCategoryAxisDefinition(groupBucket.PlotGroup);

                    results.Add(CreatePlotVertical(groupBucket, plotGroupBuilderResult, plotCategoryAxisDefinition, categoryAxisVisual));
                    // Clears the visual after the first group so that later groups of the same
                    // owner get an empty category axis.
                    categoryAxisVisual = Maybe<CategoryAxisVisual>.Empty;
                }
            }

            return results.ToImmutable();
        }

        /// <summary>
        /// Holds one lazily created bucket per chart direction and is indexed by the direction's
        /// numeric value. A null slot means nothing has been filed in that direction.
        /// </summary>
        private readonly ChartDirectionBucket[]               _buckets;
        private readonly ISyntaxPackageResult                 _properties;
        private readonly StructureKeyIndexMap                 _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        /// <summary>
        /// Captures the shared collaborators that GetBucket passes on to every direction bucket it
        /// creates.
        /// </summary>
        private ChartHarvester(StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _structureKeyIndexMap  = structureKeyIndexMap;
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
            _properties           = properties;
            // The array length is fixed at two, one slot for each chart direction that GetBucket
            // can index.
            _buckets              = new ChartDirectionBucket[2];
        }
    }
}
