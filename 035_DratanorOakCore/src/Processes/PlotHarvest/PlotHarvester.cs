/*
 * Turns a rendered syntax tree into a flat list of plots. The root node decides how the tree is
 * cut into positioned cross sections: chart categories, or table and Gantt cells. Every plot
 * annotation under a section becomes a node that carries the section's position and category key.
 * Nodes are grouped per plot annotation and paired with matching cross nodes, then grouped by
 * chart direction and producer. Each producer's collections are split by value axis key, built by
 * the builder for their annotation type, and merged into one plot per key.
 */
using Dratanor.Library;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Builders;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotHarvest
{
    /// <summary>
    /// Stateless: every member is static and nothing is cached, so each Harvest call walks the tree
    /// again from the root.
    /// </summary>
    public sealed class PlotHarvester
    {
        /// <summary>
        /// Flattens the plots of every producer in one chart-direction group from Harvest, so
        /// output is ordered by direction first, then by producer.
        /// </summary>
        private static IEnumerable<IPlot> BuildPlotDirection(SyntaxTreeRenderer renderer, IEnumerable<ProducerNodeCollection> packages, ISyntaxPackageResult packageResult)
        {
            return packages.SelectMany(x => BuildPlotsForProducer(renderer, x, packageResult));
        }

        /// <summary>
        /// Returns one plot per distinct value axis key of the producer. producerIndex is a
        /// collection's position among the producer's collections, valueAxisOrdinal numbers groups
        /// by first appearance, and valueAxisIndex is the position inside the group; each group's
        /// plots are folded with Merge. Example: A(key x), B(key y), C(key x) give group x = [A at
        /// 0, C at 2] with ordinal 0 and group y = [B at 1] with ordinal 1; A gets valueAxisIndex
        /// 0, C gets 1, and the result is A.Merge(C), then B. GroupBy yields no empty group, so
        /// Aggregate cannot throw on one.
        /// </summary>
        private static IEnumerable<IPlot> BuildPlotsForProducer(SyntaxTreeRenderer renderer, ProducerNodeCollection package, ISyntaxPackageResult packageResult)
        {
            return package.PlotNodeCollections
                .Select((PlotNodeCollection nodeCollection, int index) => new
                {
                    ValueAxisKey = nodeCollection.PlotAnnotation.ValueAxisConfiguration.ValueAxisKey,
                    nodeCollection,
                    index
                })
                .GroupBy(x => x.ValueAxisKey)
                .Select((g, valueAxisOrdinal) => g.Select(
                    (n, i) => BuildPlot(
                        renderer,
                        producerIndex: n.index,
                        valueAxisIndex: i,
                        valueAxisOrdinal: valueAxisOrdinal,
                        nodes: n.nodeCollection,
                        packageResult)))
                        .Select(x => x.Aggregate((a, b) => a.Merge(b)));
        }

        private static IPlot BuildPlot(SyntaxTreeRenderer renderer, int producerIndex, int valueAxisIndex, int valueAxisOrdinal, PlotNodeCollection nodes, ISyntaxPackageResult packageResult)
        {
            // Packs the annotation, nodes, cross nodes and the three indices into one options
            // object shared by all builders.
            var options = new PlotHarvesterPlotPackage(nodes.PlotAnnotation, nodes.Nodes, nodes.PlotCrossNodes, producerIndex, valueAxisIndex, valueAxisOrdinal);

            // The first matching case wins, so if one annotation type derives from another, the
            // order of cases picks the builder. Only the stacked, clustered, stacked-100 and pie
            // builders receive the chart direction, and any unlisted annotation type throws
            // NotSupportedException.
            return options.PlotAnnotation switch
            {
                StackedPlotSyntaxAnnotation stacked => StackedPlotBuilder.Build(options, packageResult, renderer, stacked.ChartDirection),
                PlotSyntaxAnnotation plot => ClusteredPlotBuilder.Build(options, packageResult, renderer, plot.ChartDirection),
                WaterfallPlotSyntaxAnnotation waterfall => WaterfallPlotBuilder.Build(options, packageResult, renderer),
                WaterfallFlexPlotSyntaxAnnotation waterfallFlex => WaterfallFlexPlotBuilder.Build(options, packageResult, renderer),
                Stacked100PlotSyntaxAnnotation stacked100 => Stacked100PlotBuilder.Build(options, packageResult, renderer, stacked100.ChartDirection),
                PiePlotSyntaxAnnotation pie => PiePlotBuilder.Build(options, packageResult, renderer, pie.ChartDirection),
                RadarPlotSyntaxAnnotation radar => RadarPlotBuilder.Build(options, packageResult, renderer),
                ScatterPlotSyntaxAnnotation scatter => ScatterPlotBuilder.Build(options, packageResult, renderer),
                GanttPlotAnnotation gantt => GanttPlotBuilder.Build(options, packageResult, renderer),
                _ => throw new NotSupportedException()
            };
        }

        private static Func<SyntaxNodePath<PlotCategoryAnnotation>, int, StructureDimensionKey, StructuralCrossSection> GetChartCrossSectionFactory(ChartDirection chartDirection)
        {
            // Charts have a single row or column of categories: vertical charts place category i
            // in row i of column 0, horizontal charts in column i of row 0, each spanning one
            // cell. The dimension key argument is not used.
            return chartDirection == ChartDirection.Vertical
                ? (p, i, s) => new StructuralCrossSection(p, 0, i, 1, 1)
                : (p, i, s) => new StructuralCrossSection(p, i, 0, 1, 1);
        }

        /// <summary>
        /// Gantt cells are found with GetFirstDescendents, unlike tables; each cell yields a cross
        /// section placed by its own column, row and spans.
        /// </summary>
        private static IEnumerable<StructuralCrossSection> GetCrossSectionFromGantt(ISyntaxNodePath rootPath)
        {
            return rootPath
                .GetFirstDescendents<CellSyntaxAnnotation>()
                .Select(syntaxNodePath =>
                {
                    var annotation = syntaxNodePath.Annotation;
                    return new StructuralCrossSection(syntaxNodePath, annotation.ColumnIndex, annotation.RowIndex, annotation.ColumnSpan, annotation.RowSpan);
                });
        }

        /// <summary>
        /// Being an iterator, this does no work until enumerated.
        /// </summary>
        private static IEnumerable<StructuralCrossSection> GetCrossSectionsFromChart(ChartAnnotation chartAnnotation, ISyntaxNodePath rootPath)
        {
            var factory = GetChartCrossSectionFactory(chartAnnotation.ChartDirection);

            foreach (var plotCategoryPath in rootPath.GetDirectDescendents<PlotCategoryAnnotation>())
            {
                var index = plotCategoryPath.GetPlotCategoryIndex();

                // A category with no index is skipped and so contributes no plot nodes.
                if (index != null)
                {
                    yield return factory(plotCategoryPath, index.Value, plotCategoryPath.Annotation.StructureDimensionKey);
                }
            }
        }

        /// <summary>
        /// Only cells directly under the table root are used, each keeping its column, row and
        /// spans.
        /// </summary>
        private static IEnumerable<StructuralCrossSection> GetCrossSectionsFromTable(ISyntaxNodePath rootPath)
        {
            var objectCells = rootPath
                .GetDirectDescendents<CellSyntaxAnnotation>();

            return objectCells
                .Select(syntaxNodePath =>
                {
                    var annotation = syntaxNodePath.Annotation;
                    return new StructuralCrossSection(syntaxNodePath, annotation.ColumnIndex, annotation.RowIndex, annotation.ColumnSpan, annotation.RowSpan);
                });
        }

        /// <summary>
        /// Cross nodes are searched from the root rather than inside one section and matched on
        /// equal producer, plot kind and value axis key, so one cross node can join every plot
        /// annotation sharing those three values. The query is deferred and reruns on each
        /// enumeration.
        /// </summary>
        private static IEnumerable<PlotHarvesterCrossNode> GetPlotCrossNodes(ISyntaxNodePath rootPath, IPlotSyntaxAnnotation plotAnnotation)
        {
            var crossNodes = rootPath
                            .GetFirstDescendents<PlotCrossAnnotation>()
                            .Where(o =>
                                o.Annotation.Producer == plotAnnotation.Producer &&
                                o.Annotation.PlotKind == plotAnnotation.PlotKind &&
                                o.Annotation.ValueAxisKey == plotAnnotation.ValueAxisConfiguration.ValueAxisKey);

            return crossNodes
                .Select(x => new PlotHarvesterCrossNode(x));
        }

        /// <summary>
        /// Each plot annotation directly under a section becomes a node with that section's
        /// placement; the category key uses the plot's own chart direction, so two plots in one
        /// cell can get different keys.
        /// </summary>
        private static IEnumerable<PlotHarvesterPlotNode> HarvestCrossSectionPlotNodes(StructuralCrossSection crossSection)
        {
            return crossSection.NodePath
                .GetDirectDescendents<IPlotSyntaxAnnotation>()
                .Select(syntaxNodePath =>
                {
                    return new PlotHarvesterPlotNode(syntaxNodePath, crossSection.ColumnIndex, crossSection.RowIndex, crossSection.ColumnSpan, crossSection.RowSpan, crossSection.GetCategoryKey(syntaxNodePath.Annotation.ChartDirection));
                });
        }

        /// <summary>
        /// Charts are cut by category, Gantt objects and tables by cell; any other root annotation
        /// throws NotSupportedException.
        /// </summary>
        private static IEnumerable<StructuralCrossSection> HarvestCrossSections(ISyntaxNodePath rootPath)
        {
            return rootPath.Current.Annotation switch
            {
                ChartAnnotation chartAnnotation => GetCrossSectionsFromChart(chartAnnotation, rootPath),
                GanttObjectSyntaxAnnotation => GetCrossSectionFromGantt(rootPath),
                TableObjectSyntaxAnnotation => GetCrossSectionsFromTable(rootPath),
                _ => throw new NotSupportedException()
            };
        }

        public static PlotHarvestResult Harvest(ISyntaxPackageResult package, SyntaxTreeRenderer renderer)
        {
            var rootPath = package.SyntaxTree.RootPath();

            // Grouping by annotation joins the nodes of one plot annotation from all sections into
            // one collection. ToImmutableArray forces the whole deferred chain, so builder and
            // tree-walk exceptions surface here.
            return new PlotHarvestResult(
                HarvestCrossSections(rootPath)
                    .SelectMany(HarvestCrossSectionPlotNodes)
                    .GroupBy(x => x.NodePath.Annotation)
                    .Select(x => new PlotNodeCollection(x.Key, x, GetPlotCrossNodes(rootPath, x.Key)))
                    .GroupBy(x => (x.PlotAnnotation.ChartDirection, x.PlotAnnotation.Producer), (k, p) => new ProducerNodeCollection(k.ChartDirection, k.Producer, p))
                    .GroupBy(x => x.ChartDirection)
                    .SelectMany(x => BuildPlotDirection(renderer, x, package))
                    .ToImmutableArray());
        }

        /// <summary>
        /// A node plus its grid placement: from the direction factory for chart categories, from
        /// the cell annotation for cells.
        /// </summary>
        private readonly record struct StructuralCrossSection(
            ISyntaxNodePath NodePath,
            int ColumnIndex,
            int RowIndex,
            int ColumnSpan,
            int RowSpan)
        {
            public StructureDimensionKey GetCategoryKey(ChartDirection chartDirection)
            {
                // Cells give the row key for every direction except Horizontal, which takes the
                // column key. Category nodes ignore the direction and return their own dimension
                // key, and any other annotation throws ArgumentException naming its type.
                return NodePath.Current.Annotation switch
                {
                    CellSyntaxAnnotation c => chartDirection switch
                    {
                        ChartDirection.Horizontal => c.StructureKey.ColumnKey,
                        _ => c.StructureKey.RowKey
                    },
                    PlotCategoryAnnotation ca => ca.StructureDimensionKey,
                    _ => throw new ArgumentException($"Invalid annotation type: {NodePath.Current.Annotation.GetType().Name}")
                };
            }
        }

        private readonly record struct PlotNodeCollection(
            IPlotSyntaxAnnotation PlotAnnotation,
            IEnumerable<PlotHarvesterPlotNode> Nodes,
            IEnumerable<PlotHarvesterCrossNode> PlotCrossNodes);

        /// <summary>
        /// All plot collections of one producer in one chart direction, the unit that
        /// BuildPlotsForProducer splits by value axis.
        /// </summary>
        private readonly record struct ProducerNodeCollection(
            ChartDirection ChartDirection,
            ISyntaxNodeProducer Producer,
            IEnumerable<PlotNodeCollection> PlotNodeCollections);
    }
}
