/*
 * Rewrites a loaded project so that the margins resolved on chart cells fit the newer chart margin
 * model. Analyze first runs the whole project through the pipeline process built in the
 * constructor. It then walks each original page beside its resolved counterpart, matched by page
 * key. For each modifiable object, chart modifiers on line and area plots get extra margin
 * modifiers for the cells they cover, keeping only the sides that run along the chart direction.
 * The object's own plot definition margin is then reduced the same way by
 * MigrateMarginOnChartObject, and changed pages are swapped into the returned project.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization.MigrationAnalyzers
{
    /// <summary>
    /// Analyzes the legacy project and migrates the cell margins which have been added beside the new chart margins.
    /// </summary>
    internal class ChartMarginsMigrationAnalyzer : IMigrationAnalyzer
    {
        /// <summary>
        /// Pipeline built once per analyzer and reused by each Analyze call; its output supplies
        /// the resolved margins that the original project does not hold directly.
        /// </summary>
        private readonly IProcess<Project, ProjectResult> _mainProcess;

        public Version Barrier { get; } = new Version(20, 19, 18, 0);

        public ChartMarginsMigrationAnalyzer(IProjectPipelineProcessFactory projectPipelineProcessFactory)
        {
            // Rejects a missing factory up front, because every Analyze call depends on the
            // process it creates.
            if (projectPipelineProcessFactory == null)
            {
                throw new ArgumentNullException(nameof(projectPipelineProcessFactory));
            }

            _mainProcess = projectPipelineProcessFactory.CreateProcess();
        }

        /// <summary>
        /// Keeps only the two sides that run along the chart direction and zeroes the other two,
        /// reading the current Value whatever its mode and returning the result as a manual value.
        /// For example, margin (left 4, top 2, right 4, bottom 2) becomes (0, 2, 0, 2) on a
        /// vertical chart and (4, 0, 4, 0) on any other direction.
        /// </summary>
        private ModableValue<Thickness> CalculateMargin(ModableValue<Thickness> initialThickness, ChartDirection chartDirection)
        {
            var migratedThickness = chartDirection == ChartDirection.Vertical
                ? new Thickness(0d, initialThickness.Value.Top, 0d, initialThickness.Value.Bottom)
                : new Thickness(initialThickness.Value.Left, 0d, initialThickness.Value.Right, 0d);
            return ModableValue<Thickness>.Manual(migratedThickness);
        }

        /// <summary>
        /// Replaces the plot definition margin of a chart object with the CalculateMargin result;
        /// objects that are not ChartObject are returned unchanged.
        /// </summary>
        private IModifiablePageObject MigrateMarginOnChartObject(IModifiablePageObject modifiablePageObject)
        {
            if (modifiablePageObject is ChartObject chartObject)
            {
                var plotDefinition = chartObject.Structure.PlotDefinition;
                // Each supported plot type exposes Margin, ChartDirection and WithMargin on its
                // own type, so each is matched case by case; a plot type without a case here is
                // not migrated.
                switch (plotDefinition)
                {
                    case ClusteredBarPlotDefinition clusteredBarPlotDefinition:
                        plotDefinition = clusteredBarPlotDefinition.WithMargin(CalculateMargin(clusteredBarPlotDefinition.Margin, clusteredBarPlotDefinition.ChartDirection));
                        break;
                    case WaterfallPlotDefinition waterfallPlotDefinition:
                        plotDefinition = waterfallPlotDefinition.WithMargin(CalculateMargin(waterfallPlotDefinition.Margin, waterfallPlotDefinition.ChartDirection));
                        break;
                    case StackedColumnPlotDefinition stackedColumnPlotDefinition:
                        plotDefinition = stackedColumnPlotDefinition.WithMargin(CalculateMargin(stackedColumnPlotDefinition.Margin, stackedColumnPlotDefinition.ChartDirection));
                        break;
                    case StackedBarPlotDefinition stackedBarPlotDefinition:
                        plotDefinition = stackedBarPlotDefinition.WithMargin(CalculateMargin(stackedBarPlotDefinition.Margin, stackedBarPlotDefinition.ChartDirection));
                        break;
                    case StackedAreaPlotDefinition stackedAreaPlotDefinition:
                        plotDefinition = stackedAreaPlotDefinition.WithMargin(CalculateMargin(stackedAreaPlotDefinition.Margin, stackedAreaPlotDefinition.ChartDirection));
                        break;
                    case Stacked100ColumnPlotDefinition stacked100ColumnPlotDefinition:
                        plotDefinition = stacked100ColumnPlotDefinition.WithMargin(CalculateMargin(stacked100ColumnPlotDefinition.Margin, stacked100ColumnPlotDefinition.ChartDirection));
                        break;
                    case Stacked100BarPlotDefinition stacked100BarPlotDefinition:
                        plotDefinition = stacked100BarPlotDefinition.WithMargin(CalculateMargin(stacked100BarPlotDefinition.Margin, stacked100BarPlotDefinition.ChartDirection));
                        break;
                    case Stacked100AreaPlotDefinition stacked100AreaPlotDefinition:
                        plotDefinition = stacked100AreaPlotDefinition.WithMargin(CalculateMargin(stacked100AreaPlotDefinition.Margin, stacked100AreaPlotDefinition.ChartDirection));
                        break;
                    case LinePlotDefinition linePlotDefinition:
                        plotDefinition = linePlotDefinition.WithMargin(CalculateMargin(linePlotDefinition.Margin, linePlotDefinition.ChartDirection));
                        break;
                    case ClusteredColumnPlotDefinition clusteredColumnPlotDefinition:
                        plotDefinition = clusteredColumnPlotDefinition.WithMargin(CalculateMargin(clusteredColumnPlotDefinition.Margin, clusteredColumnPlotDefinition.ChartDirection));
                        break;
                    // Any other plot definition returns the object as it came, skipping the
                    // structure rebuild below.
                    default:
                        return modifiablePageObject;
                }

                // The chart object is rebuilt with the new plot definition rather than changed in
                // place, and the rebuilt object is what the caller stores on the page.
                modifiablePageObject = chartObject.WithStructure(chartObject.Structure.WithPlotDefinition(plotDefinition));
            }

            return modifiablePageObject;
        }

        /// <summary>
        /// The foreach reads the pages of the document as it was on entry, while project is
        /// reassigned as pages change, so each Replace runs against the latest document.
        /// </summary>
        public Project Analyze(Project project)
        {
            // Resolving first gives each object its effective modifiers and a syntax package whose
            // margin can be queried per path.
            var preTransformed = _mainProcess.Resolve(project);

            foreach (var page in project.Document.Pages)
            {
                var currentPage = page;

                // Pages with no resolved counterpart are left as they are.
                if (preTransformed.Document.Pages.TryGetValue(page.Key, out var forPage))
                {
                    foreach (var kv in forPage.Objects)
                    {
                        if (kv.Value is IModifiablePageObjectResult modifiablePageObjectResult)
                        {
                            // New margin modifiers accumulate here while the loop below still
                            // enumerates the original collection, so added entries are never
                            // revisited.
                            var modifierCollection = modifiablePageObjectResult.Modifiers;
                            foreach (var modifier in modifiablePageObjectResult.Modifiers.Flatten())
                            {
                                // Only chart modifiers for line, stacked area and 100% stacked
                                // area plots get cell margin modifiers; other plot types still go
                                // through the chart object step further down.
                                if (modifier is ChartModifier chartModifier && chartModifier.PlotDefinition is LinePlotDefinition or StackedAreaPlotDefinition or Stacked100AreaPlotDefinition)
                                {
                                    // Matches paths that come from this chart modifier and also
                                    // carry a plot syntax annotation.
                                    var annotationSelector = new AllSelector(
                                        new ModifierSelector(modifier.ModifierCore.Key),
                                        new AnnotationTypeSelector<IPlotSyntaxAnnotation>());

                                    // Pairs each matched path with its nearest cell annotation and
                                    // its resolved margin, then groups by margin so that all cells
                                    // sharing one thickness end up in a single modifier.
                                    var pathsWithMarginsForSelector = modifiablePageObjectResult.Package
                                        .FindBySelector(annotationSelector)
                                        .Select(path => new
                                        { 
                                            Path = path,
                                            Cell = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>().Value,
                                            Thickness = modifiablePageObjectResult.Package.ResolveValue<Thickness, MarginProperty>(path)
                                        })
                                        .GroupBy(x => x.Thickness);
                                    foreach (var pathsWithMarginsForPosition in pathsWithMarginsForSelector)
                                    {
                                        // Horizontal charts keep left and right and zero top and
                                        // bottom; any other direction keeps top and bottom and
                                        // zeroes left and right. A group with nothing to zero
                                        // yields null. For example, (0, 3, 0, 3) on a horizontal
                                        // chart gives (0, 0, 0, 0), while (5, 0, 5, 0) gives null
                                        // and no modifier.
                                        var migratedMargin =
                                            chartModifier.PlotDefinition.ChartDirection == ChartDirection.Horizontal
                                                ? pathsWithMarginsForPosition.Key.Top != 0 || pathsWithMarginsForPosition.Key.Bottom != 0 
                                                    ? new Thickness(pathsWithMarginsForPosition.Key.Left, 0, pathsWithMarginsForPosition.Key.Right, 0)
                                                    : (Thickness?)null
                                                : pathsWithMarginsForPosition.Key.Left != 0 || pathsWithMarginsForPosition.Key.Right != 0
                                                    ? new Thickness(0, pathsWithMarginsForPosition.Key.Top, 0, pathsWithMarginsForPosition.Key.Bottom)
                                                    : (Thickness?)null;
                                        if (migratedMargin != null)
                                        {
                                            // Create a new modifier which sets margin to zero
                                            // NOTE: Does not consider chart series
                                            var structureKeysForPosition = ImmutableHashSet.Create<CellStructureKey>();
                                            foreach (var value in pathsWithMarginsForPosition)
                                            {
                                                structureKeysForPosition = structureKeysForPosition.Add(value.Cell.StructureKey);
                                            }

                                            var specificCellsFilterForPosition = SpecificCellsFilter.Default.WithCellKeys(structureKeysForPosition);
                                            // A freshly created unique key keeps the new modifier
                                            // distinct from the existing ones, its include filter
                                            // limits it to exactly the collected cells, and its
                                            // margin is set manually to the migrated value.
                                            var marginModifier = MarginModifier.Default.WithCore(
                                                ModifierCore.Create(
                                                        ModifierKey.CreateUnique(),
                                                        FilterDomain.Element)
                                                    .WithInclude(ImmutableArray.Create<IFilter>(specificCellsFilterForPosition))
                                                ).WithMargin(ModableValue<Thickness>.Manual(migratedMargin.Value));
                                            modifierCollection = modifierCollection.Add(marginModifier);
                                        }
                                    }
                                }
                            }
                            // Every modifiable result is written back, even when no modifier was
                            // added, so that the chart object margin step below still runs for it.
                            var initialPageObject = (IModifiablePageObject)modifiablePageObjectResult.PageObject;
                            var upgradedPageObject = initialPageObject
                                .WithModifiers(modifierCollection);

                            // migrate the margin property on the chart object, which has been introduced in v20
                            upgradedPageObject = MigrateMarginOnChartObject(upgradedPageObject);
                            // Swaps the original object for the upgraded one in the page being
                            // built up; currentPage carries changes from one object of the page to
                            // the next.
                            currentPage = currentPage.WithObjects(currentPage.Objects.Replace(initialPageObject, upgradedPageObject));
                        }
                    }

                    // Only pages whose instance changed are written back into the project.
                    if (!ReferenceEquals(page, currentPage))
                    {
                        project = project.WithDocument(project.Document.WithPages(project.Document.Pages.Replace(page, currentPage)));
                    }
                }
            }

            return project;
        }
    }
}
