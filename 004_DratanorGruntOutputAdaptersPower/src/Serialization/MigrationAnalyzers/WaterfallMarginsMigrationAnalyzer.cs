/*
 * Migrates waterfall charts so their margins keep only the pair of sides that matches the chart
 * direction: top and bottom for vertical charts, left and right for horizontal ones. Analyze first
 * resolves the whole project through a pipeline process so that resolved margins are available per
 * cell. For each waterfall chart modifier it groups the affected cells by resolved margin, and for
 * each group whose other pair of sides is nonzero it adds a cell-filtered MarginModifier that sets
 * those sides to zero. The chart object's own waterfall plot margin is then trimmed the same way,
 * and changed pages are written back into the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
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

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization.MigrationAnalyzers
{
    internal class WaterfallMarginsMigrationAnalyzer : IMigrationAnalyzer
    {
        private readonly IProcess<Project, ProjectResult> _mainProcess;

        public WaterfallMarginsMigrationAnalyzer(IProjectPipelineProcessFactory projectPipelineProcessFactory)
        {
            // The process is created once and reused by every Analyze call; a null factory throws
            // ArgumentNullException.
            _mainProcess = projectPipelineProcessFactory != null
                ? projectPipelineProcessFactory.CreateProcess()
                : throw new ArgumentNullException("projectPipelineProcessFactory");
        }

        public Version Barrier { get; } = new Version(20, 19, 30, 0);

        private ModableValue<Thickness> CalculateMargin(ModableValue<Thickness> initialThickness, ChartDirection chartDirection)
        {
            // Reads Value whatever the mode and always returns a Manual value; e.g. (4,2,4,2)
            // becomes (0,2,0,2) for a vertical chart and (4,0,4,0) for a horizontal one.
            return ModableValue<Thickness>.Manual(chartDirection == ChartDirection.VerticalChart
                ? new Thickness(0, initialThickness.Value.Top, 0, initialThickness.Value.Bottom)
                : new Thickness(initialThickness.Value.Left, 0, initialThickness.Value.Right, 0));
        }

        private IModifiablePageObject MigrateMarginOnChartObject(IModifiablePageObject modifiablePageObject)
        {
            // Non-chart objects and charts with other plot definitions pass through unchanged.
            if (!(modifiablePageObject is ChartObject chartObject))
                return modifiablePageObject;
            if (!(chartObject.Structure.PlotDefinition is WaterfallPlotDefinition plotDefinition2))
                return modifiablePageObject;
            IPlotDefinition plotDefinition3 = plotDefinition2.WithMargin(CalculateMargin(plotDefinition2.Margin, plotDefinition2.ChartDirection));
            return chartObject.WithStructure(chartObject.Structure.WithPlotDefinition(plotDefinition3));
        }

        public Project Analyze(Project project)
        {
            // Resolution runs once per call; the loops below read resolved data but rebuild the
            // project from the unresolved pages.
            ProjectResult projectResult = _mainProcess.Resolve(project);
            foreach (Page page1 in project.Document.Pages)
            {
                // page2 collects this page's replacements, while page1 stays the original so it
                // can be located in the page list afterwards.
                Page page2 = page1;
                PageResult pageResult;
                if (projectResult.Document.Pages.TryGetValue(page1.Key, out pageResult))
                {
                    foreach (KeyValuePair<PageObjectKey, IPageObjectResult> keyValuePair in pageResult.Objects)
                    {
                        if (keyValuePair.Value is IModifiablePageObjectResult modifiablePageObjectResult1)
                        {
                            // New modifiers go into this copy while the loop walks the original
                            // flattened collection, so added margin modifiers are never revisited.
                            ModifierCollection modifiers1 = modifiablePageObjectResult1.Modifiers;
                            foreach (IModifier modifier in modifiablePageObjectResult1.Modifiers.Flatten())
                            {
                                if (modifier is ChartModifier current && current.PlotDefinition is WaterfallPlotDefinition)
                                {
                                    // Finds plot-annotated paths under the current modifier, pairs
                                    // each with its nearest cell annotation and resolved margin,
                                    // and groups by margin so cells sharing a value get one
                                    // modifier.
                                    foreach (var packageResult in from x in modifiablePageObjectResult1.Package
                                                .FindBySelector(new AllSelector(new ModifierSelector(current.ModifierCore.Key), new AnnotationTypeSelector<IPlotSyntaxAnnotation>())).Select(path => new
                                                {
                                                    Path = path,
                                                    Cell = path
                                                        .GetClosestAnnotationOfType<CellSyntaxAnnotation>()
                                                        .Value,
                                                    Thickness = modifiablePageObjectResult1.Package
                                                        .ResolveValue<Thickness, MarginProperty>(path)
                                                }) group x by x.Thickness into grouping select grouping)
                                    {
                                        // Skips groups that are already trimmed; e.g. in a
                                        // horizontal chart the key (3,1,3,0) has Top 1 and is
                                        // migrated, while (3,0,3,0) is left as it is.
                                        if (!(current.PlotDefinition.ChartDirection == ChartDirection.HorizontalChart ? packageResult.Key.Top == 0.0 && packageResult.Key.Bottom == 0.0 : packageResult.Key.Left == 0.0 && packageResult.Key.Right == 0.0))
                                        {
                                            // Keeps the sides along the direction and zeroes the
                                            // others, matching CalculateMargin; (3,1,3,0)
                                            // horizontal yields (3,0,3,0).
                                            Thickness thickness = current.PlotDefinition.ChartDirection == ChartDirection.HorizontalChart ? new Thickness(packageResult.Key.Left, 0.0, packageResult.Key.Right, 0.0) : new Thickness(0.0, packageResult.Key.Top, 0.0, packageResult.Key.Bottom);
                                            ImmutableHashSet<CellStructureKey> cellStructureKeySet = ImmutableHashSet.Create<CellStructureKey>();
                                            foreach (var data in packageResult)
                                                cellStructureKeySet = cellStructureKeySet.Add(data.Cell.StructureKey);
                                            SpecificCellsFilter include = SpecificCellsFilter.Default.WithCellKeys(cellStructureKeySet);
                                            // Each group gets a fresh unique key on the Cells
                                            // domain, limited to the collected cells, so groups do
                                            // not overwrite one another.
                                            MarginModifier marginModifier = MarginModifier.Default.WithCore(ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Cells).WithInclude(ImmutableArray.Create<IFilter>(include))).WithMargin(ModableValue<Thickness>.Manual(thickness));
                                            modifiers1 = modifiers1.Add(marginModifier);
                                        }
                                    }
                                }
                            }
                            // A modifiable result's PageObject must itself be
                            // IModifiablePageObject, or this cast throws.
                            IModifiablePageObject modifiablePageObject1 = (IModifiablePageObject)modifiablePageObjectResult1.PageObject;
                            IModifiablePageObject modifiablePageObject2 = modifiablePageObject1.WithModifiers(modifiers1);
                            // Margin modifiers are attached first; the object's own waterfall plot
                            // margin is then trimmed through CalculateMargin.
                            IModifiablePageObject modifiablePageObject3 = MigrateMarginOnChartObject(modifiablePageObject2);
                            // Replace locates the original object on the accumulated page2, so
                            // earlier replacements on the same page are kept.
                            page2 = page2.WithObjects(page2.Objects.Replace(modifiablePageObject1, modifiablePageObject3));
                        }
                    }
                    // The project's document is rebuilt only when the page differs from the
                    // original; pages with no result never reach this point.
                    if (page1 != page2)
                        project = project.WithDocument(project.Document.WithPages(project.Document.Pages.Replace(page1, page2)));
                }
            }
            return project;
        }
    }
}
