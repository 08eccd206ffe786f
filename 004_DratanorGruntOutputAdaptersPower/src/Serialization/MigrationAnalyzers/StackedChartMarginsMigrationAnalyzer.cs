/*
 * Adds margin modifiers to stacked bar and stacked column charts, both plain and 100%, in a loaded
 * project. Analyze runs the project through the pipeline process made in the constructor and walks
 * each original page beside its resolved counterpart, matched by page key. Within each modifiable
 * object, the cells of a matching chart modifier are grouped by resolved margin, and each group
 * that needs a change gets one filtered margin modifier keeping only the sides along the bars or
 * columns. Unlike ChartMarginsMigrationAnalyzer, the direction comes from the plot type rather
 * than ChartDirection, and the chart object's own margin is left alone.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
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
    /// Analyzes the legacy project and migrates the margins which have been added to stacked chart cells versions older than 20.19.17.
    /// </summary>
    public class StackedChartMarginsMigrationAnalyzer : IMigrationAnalyzer
    {
        /// <summary>
        /// Built once and reused by each Analyze call to obtain resolved margins.
        /// </summary>
        private readonly IProcess<Project, ProjectResult> _mainProcess;

        /// <summary>
        /// Reported through IMigrationAnalyzer; it is one build number below
        /// ChartMarginsMigrationAnalyzer's value.
        /// </summary>
        public Version Barrier { get; } = new Version(20, 19, 17, 0);

        public StackedChartMarginsMigrationAnalyzer(IProjectPipelineProcessFactory projectPipelineProcessFactory)
        {
            // Fails at construction rather than on the first Analyze call.
            if (projectPipelineProcessFactory == null)
            {
                throw new ArgumentNullException(nameof(projectPipelineProcessFactory));
            }

            _mainProcess = projectPipelineProcessFactory.CreateProcess();
        }

        public Project Analyze(Project project)
        {
            // The resolved project supplies each object's effective modifiers and its per-path
            // margin values.
            var preTransformed = _mainProcess.Resolve(project);

            foreach (var page in project.Document.Pages)
            {
                var currentPage = page;

                // Pages with no resolved counterpart stay unchanged.
                if (preTransformed.Document.Pages.TryGetValue(page.Key, out var forPage))
                {
                    foreach (var kv in forPage.Objects)
                    {
                        if (kv.Value is IModifiablePageObjectResult modifiablePageObjectResult)
                        {
                            // New modifiers accumulate here while the loop reads the original
                            // collection, so additions are not enumerated again.
                            var modifierCollection = modifiablePageObjectResult.Modifiers;
                            foreach (var modifier in modifiablePageObjectResult.Modifiers.Flatten())
                            {
                                // Only the four stacked bar and column plot types are handled
                                // here; line and area plots are left to
                                // ChartMarginsMigrationAnalyzer.
                                if (modifier is ChartModifier chartModifier &&
                                    chartModifier.PlotDefinition is Stacked100BarPlotDefinition or Stacked100ColumnPlotDefinition or StackedBarPlotDefinition or StackedColumnPlotDefinition)
                                {
                                    var annotationSelector = new AllSelector(
                                        new ModifierSelector(modifier.ModifierCore.Key),
                                        new AnnotationTypeSelector<IPlotSyntaxAnnotation>());

                                    // Groups this modifier's annotated paths by resolved margin,
                                    // each paired with its nearest cell, so that every distinct
                                    // thickness gets at most one modifier.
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
                                        // Bar types keep left and right and zero top and bottom;
                                        // column types keep top and bottom and zero left and
                                        // right. A group already free of the sides to drop gives
                                        // null. For example, a stacked bar group at (2, 1, 2, 1)
                                        // becomes (2, 0, 2, 0), while (2, 0, 2, 0) yields no
                                        // modifier.
                                        var migratedMargin =
                                            chartModifier.PlotDefinition is Stacked100BarPlotDefinition or StackedBarPlotDefinition 
                                                ? pathsWithMarginsForPosition.Key.Top != 0 || pathsWithMarginsForPosition.Key.Bottom != 0 
                                                    ? new Thickness(pathsWithMarginsForPosition.Key.Left, 0, pathsWithMarginsForPosition.Key.Right, 0)
                                                    : (Thickness?)null
                                                : pathsWithMarginsForPosition.Key.Left != 0 || pathsWithMarginsForPosition.Key.Right != 0
                                                    ? new Thickness(0, pathsWithMarginsForPosition.Key.Top, 0, pathsWithMarginsForPosition.Key.Bottom)
                                                    : (Thickness?)null;
                                        if (migratedMargin != null)
                                        {
                                            // Create a new modifier which sets margin to zero
                                            var structureKeysForPosition = ImmutableHashSet.Create<CellStructureKey>();
                                            foreach (var value in pathsWithMarginsForPosition)
                                            {
                                                structureKeysForPosition = structureKeysForPosition.Add(value.Cell.StructureKey);
                                            }

                                            var specificCellsFilterForPosition = SpecificCellsFilter.Default.WithCellKeys(structureKeysForPosition);
                                            // A unique key and an include filter on exactly those
                                            // cells scope the new modifier, and its margin is set
                                            // manually.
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
                            // Every modifiable object is written back with its collection, whether
                            // or not anything was added.
                            var initialPageObject = (IModifiablePageObject)modifiablePageObjectResult.PageObject;
                            var upgradedPageObject = initialPageObject
                                .WithModifiers(modifierCollection);
                            currentPage = currentPage.WithObjects(currentPage.Objects.Replace(initialPageObject, upgradedPageObject));
                        }
                    }

                    // The project is rebuilt only for pages whose instance changed.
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
