/*
 * Runs the harvest step across a project: it rebuilds every page of the document and turns each
 * chart and table main-process result into its harvested result. Other page objects pass through
 * unchanged. The step remembers its last input and output. A page whose input is data-equal to the
 * previous input for the same key reuses the previous output page instead of harvesting again. Any
 * exception from resolving one object is logged, and only that object becomes an error result.
 */
using Dratanor.Diagnostics;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes.ChartHarvest;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes
{
    public class ProjectChartHarvestProcess : IProcess<ProjectIntermediaryResult, ProjectIntermediaryResult>
    {
        public ProjectChartHarvestProcess(IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer)
        {
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
        }

        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
        /// <summary>
        /// These cache fields are empty until Resolve has completed once, and they are replaced
        /// together after every call.
        /// </summary>
        private Maybe<ProjectIntermediaryResult> _lastInput;
        private Maybe<ProjectIntermediaryResult> _lastOutput;

        /// <summary>
        /// Returns empty when there is no previous run or the previous document had no page with
        /// this key.
        /// </summary>
        private Maybe<PageIntermediaryResult> GetLastPageInput(PageKey key)
        {
            if (!_lastInput.HasValue)
                return Maybe<PageIntermediaryResult>.Empty;

            return (_lastInput.Value.Document.Pages.TryGetValue(key, out var result)
                ? result
                : Maybe<PageIntermediaryResult>.Empty);
        }

        /// <summary>
        /// Assumes a previous output exists and contains this key. That holds whenever
        /// GetLastPageInput found the page, because ResolveDocument adds an output page for every
        /// input page key.
        /// </summary>
        private PageIntermediaryResult GetLastPageOutput(PageKey key)
        {
            return _lastOutput.Value.Document.Pages[key];
        }

        /// <summary>
        /// The root node of the package's syntax tree must carry a ChartAnnotation. If it does not,
        /// the exception thrown here is caught by ResolvePageObjectResult and becomes an error
        /// result.
        /// </summary>
        private IPageObjectResult ResolveChartObject(ChartObjectMainProcessResult chartObjectResult)
        {
            var rootNodePath = new SyntaxNodePath(chartObjectResult.Package.SyntaxTree.RootNode);
            var chartAnnotation = chartObjectResult.Package.SyntaxTree.RootNode.Annotation as ChartAnnotation;

            if (chartAnnotation is null)
                throw new InvalidOperationException("ChartObjects must have a ChartObjectSyntaxAnnotation on its root node.");

            PlotHarvestResult harvestResult;
            // The harvest call is timed inside a profiling session named "OldHarvest".
            using (Profiler.NewProfilingSession("OldHarvest"))
            {
                harvestResult = ChartHarvester.HarvestPlots(rootNodePath, chartAnnotation, chartObjectResult.StructureKeyIndexMap, _textFlowSyntaxRenderer, chartObjectResult.Package);
            }

            return new ChartObjectResult(
                            chartObjectResult.ChartObject,
                            chartObjectResult.Data,
                            chartObjectResult.Structure,
                            chartObjectResult.Modifiers,
                            chartObjectResult.StructureKeyIndexMap,
                            harvestResult.VerticalPlots,
                            harvestResult.HorizontalPlots,
                            harvestResult.PlotDefinitionResults,
                            chartObjectResult.Series,
                            chartObjectResult.SeriesDimension,
                            chartObjectResult.Package,
                            chartObjectResult.Warnings);
        }

        /// <summary>
        /// Builds a new page dictionary with the same keys as the input, so every input page has a
        /// matching output page.
        /// </summary>
        private DocumentIntermediaryResult ResolveDocument(DocumentIntermediaryResult documentIntermediaryResult)
        {
            var dictionaryBuilder = ImmutableDictionary.CreateBuilder<PageKey, PageIntermediaryResult>();

            foreach (var kvp in documentIntermediaryResult.Pages)
            {
                dictionaryBuilder.Add(kvp.Key, ResolvePage(kvp.Value));
            }

            return new DocumentIntermediaryResult(documentIntermediaryResult.Document, dictionaryBuilder.ToImmutable());
        }

        /// <summary>
        /// Chart and table main results are harvested, and everything else is returned as is.
        /// </summary>
        private IPageObjectResult ResolvePageObjectResult(IPageObjectResult pageObjectResult)
        {
            IPageObjectResult result;

            try
            {
                switch (pageObjectResult)
                {
                    case TableObjectMainProcessResult tableObjectResult:
                        {
                            result = ResolveTableObject(tableObjectResult);
                            break;
                        }
                    case ChartObjectMainProcessResult chartObjectResult:
                        result = ResolveChartObject(chartObjectResult);
                        break;
                    default:
                        result = pageObjectResult;
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
                result = new ErrorPageObjectResult(
                                    pageObjectResult.PageObject,
                                    ImmutableList<IPageObjectNotification>.Empty);
            }

            return result;
        }

        /// <summary>
        /// Reuse depends on the page-level IsDataEqual. When it says the new page equals the
        /// previous one, the cached output page is returned and none of its objects are resolved
        /// again.
        /// </summary>
        private PageIntermediaryResult ResolvePage(PageIntermediaryResult pageResult)
        {
            var maybeLastInputPage = GetLastPageInput(pageResult.Page.Key);

            if (maybeLastInputPage.HasValue && maybeLastInputPage.Value.IsDataEqual(pageResult))
            {
                return GetLastPageOutput(pageResult.Page.Key);
            }

            var dictionaryBuilder = ImmutableDictionary.CreateBuilder<PageObjectKey, IPageObjectResult>();

            foreach (var kvp in pageResult.Objects)
            {
                dictionaryBuilder.Add(kvp.Key, ResolvePageObjectResult(kvp.Value));
            }

            return new PageIntermediaryResult(pageResult.Page, dictionaryBuilder.ToImmutable());
        }

        /// <summary>
        /// Follows the same pattern as the chart case, but it requires a
        /// TableObjectSyntaxAnnotation on the root node and wraps the original main result together
        /// with the harvest in a TableObjectResult.
        /// </summary>
        private IPageObjectResult ResolveTableObject(TableObjectMainProcessResult tableObjectMainProcessResult)
        {
            var rootNodePath = new SyntaxNodePath(tableObjectMainProcessResult.Package.SyntaxTree.RootNode);
            var tableAnnotation = tableObjectMainProcessResult.Package.SyntaxTree.RootNode.Annotation as TableObjectSyntaxAnnotation;

            if (tableAnnotation is null)
                throw new InvalidOperationException("TableObjects must have a TableObjectSyntaxAnnotation on its root node.");

            var harvestResult = ChartHarvester.Harvest(rootNodePath,
                tableAnnotation,
                tableObjectMainProcessResult.StructureIndexMap,
                _textFlowSyntaxRenderer,
                tableObjectMainProcessResult.Package);

            return new TableObjectResult(tableObjectMainProcessResult, harvestResult);
        }

        /// <summary>
        /// The cache is updated only after the whole document has resolved, so an exception
        /// escaping ResolveDocument leaves the previous input and output in place.
        /// </summary>
        public ProjectIntermediaryResult Resolve(ProjectIntermediaryResult input)
        {
            var result = new ProjectIntermediaryResult(input.Project, input.DataServices, ResolveDocument(input.Document));

            _lastInput = input;
            _lastOutput = result;

            return result;
        }
    }
}
