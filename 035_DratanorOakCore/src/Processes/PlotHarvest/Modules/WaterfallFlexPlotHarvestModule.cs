    /*
     * Works out the flow direction of waterfall-flex charts and collects their category nodes from
     * a syntax tree. Each GetFlowDirection overload builds pairs of node path and category index
     * and passes them, with an ambient context, to WaterfallPlotModule.GetFlowDirection. One
     * overload first checks for an explicit FlowDirection on the annotation, and another returns
     * LeftToRight when the package isn't a SyntaxPackage. GetWaterfallCategoryNodes works only
     * when the path's root carries a ChartAnnotation. It pairs each direct PlotCategoryAnnotation
     * child's key and index with that category's first direct waterfall-flex child.
     */
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.Tables;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

    public static class WaterfallFlexPlotHarvestModule
    {
        public static ChartFlowDirection GetFlowDirection(ChartDirection chartDirection, IEnumerable<PlotHarvesterPlotNode> nodes, ISyntaxPackageResult package)
           => WaterfallPlotModule.GetFlowDirection(nodes.Select(x => new WaterfallPlotModule.PlotCategoryIndex<IPlotSyntaxAnnotation>(x.NodePath, x.GetCategoryIndex(chartDirection))), package.AmbientContext);

        public static ChartFlowDirection GetFlowDirection(ISyntaxAmbientContext ambientContext, IEnumerable<WaterfallFlexCategoryNode> categoryNodes, WaterfallFlexPlotSyntaxAnnotation waterfallAnnotation)
        {
            // An explicit flow direction on the annotation takes priority, so the category indexes
            // are computed only when it is null.
            if (waterfallAnnotation.FlowDirection is not { } direction)
            {
                return WaterfallPlotModule.GetFlowDirection(categoryNodes.Select(x => new WaterfallPlotModule.PlotCategoryIndex<WaterfallFlexPlotSyntaxAnnotation>(x.NodePath, x.Category.Index)), ambientContext);
            }

            return direction;
        }

        public static ChartFlowDirection GetFlowDirection(ChartDirection chartDirection, ISyntaxPackage pack)
        {
            // Any other ISyntaxPackage implementation gets LeftToRight without the tree being
            // inspected.
            if (pack is not SyntaxPackage package)
            {
                return ChartFlowDirection.LeftToRight;
            }

            // Waterfall-flex annotations are found from the tree root with GetFirstDescendents,
            // and each is paired with its own plot category index.
            return WaterfallPlotModule.GetFlowDirection(package.SyntaxTree.RootPath().GetFirstDescendents<WaterfallFlexPlotSyntaxAnnotation>().Select(path =>
            {
                return new WaterfallPlotModule.PlotCategoryIndex<WaterfallFlexPlotSyntaxAnnotation>(path, path.GetPlotCategoryIndex());
            }), package.GetContext());
        }

        public sealed record CategoryKeyToIndex(StructureDimensionKey Key, int Index);
        public sealed record SyntaxCategoryInfo(PlotHarvesterPlotNode Node, int CategoryIndex);

        public sealed record WaterfallFlexCategoryNode(
            CategoryKeyToIndex Category,
            SyntaxNodePath<WaterfallFlexPlotSyntaxAnnotation> NodePath);

        public static IEnumerable<WaterfallFlexCategoryNode> GetWaterfallCategoryNodes(ISyntaxNodePath path)
        {
            var rootPath = path.GetRoot();
            // A root that isn't a chart yields an empty sequence, not null.
            if (rootPath.Current.Annotation is ChartAnnotation)
            {
                return GetCategoriesForChart(rootPath);
            }
            return Enumerable.Empty<WaterfallFlexCategoryNode>();
        }

        private static IEnumerable<WaterfallFlexCategoryNode> GetCategoriesForChart(ISyntaxNodePath rootPath)
        {
            var categories = rootPath.GetDirectDescendents<PlotCategoryAnnotation>();
            return categories
                .Select(p => (p.Annotation.StructureDimensionKey, p.GetPlotCategoryIndex(), p.GetDirectDescendents<WaterfallFlexPlotSyntaxAnnotation>().FirstOrDefault()))
                .Where(x => x is (_, { }, not null))
                .Select(x => new WaterfallFlexCategoryNode(new CategoryKeyToIndex(x.Item1, x.Item2.Value), x.Item3));
        }
    }
