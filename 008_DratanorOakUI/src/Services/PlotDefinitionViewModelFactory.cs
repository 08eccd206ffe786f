/*
 * Builds the editor view model for a plot definition by matching on its runtime type, covering
 * clustered, stacked, 100% stacked, bar-with-line and waterfall plots. Every editor receives the
 * same set of values. These are the shared default scheme resolver, project and selection
 * pipelines, result inspector and view model factory, the caller's command container, the chart
 * flag, and the per-call colour objects. Unmatched types throw.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.PageObjects;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates the editor of a plot definition, chosen by its type. Each editor gets its own colour
    /// source and scheme resolver, and learns whether the plot belongs to a chart or a table.
    /// </summary>
    public sealed class PlotDefinitionViewModelFactory : IPlotDefinitionVIewModelFactory
    {
        private readonly IColorSchemeResolverFactory _colorSchemeResolverFactory;
        private readonly IColorSwatchSourceFactory _colorSourceFactory;
        private readonly IDefaultColorSchemeResolver _defaultColorSchemeResolver;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IViewModelFactory _viewModelFactory;

        /// <summary>
        /// Called by IoC
        /// </summary>
        public PlotDefinitionViewModelFactory(IColorSwatchSourceFactory colorSourceFactory, IColorSchemeResolverFactory colorSchemeResolverFactory,
            IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory,
            ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            _colorSourceFactory = colorSourceFactory ?? throw new ArgumentNullException(nameof(colorSourceFactory));
            _colorSchemeResolverFactory = colorSchemeResolverFactory ?? throw new ArgumentNullException(nameof(colorSchemeResolverFactory));
            _defaultColorSchemeResolver = defaultColorSchemeResolver ?? throw new ArgumentNullException(nameof(defaultColorSchemeResolver));
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition> CreateViewModel(IPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            // The swatch source and resolver are created before the type check, so they are
            // created even for a definition that then throws.
            var colorSource = _colorSourceFactory.Create();
            var resolver = _colorSchemeResolverFactory.Create();
            // A key with no result gives null, and null is not a ChartObject, so a missing page
            // object counts as not a chart. Tables and any other kind also give false.
            var isChartObject = _resultInspector.FindPageObjectResult(pageObjectKey)?.PageObject is ChartObject;

            // Each case matches one concrete type. The first match wins, so order matters only
            // where one of these types derives from another.
            switch (plotDefinition)
            {
                case ClusteredBarPlotDefinition p:
                    return new ClusteredBarPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case ClusteredBarWithLinePlotDefinition p:
                    return new ClusteredBarWithLinePlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case ClusteredColumnPlotDefinition p:
                    return new ClusteredColumnPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case Stacked100AreaPlotDefinition p:
                    return new Stacked100AreaPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case Stacked100BarPlotDefinition p:
                    return new Stacked100BarPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case Stacked100ColumnPlotDefinition p:
                    return new Stacked100ColumnPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case StackedAreaPlotDefinition p:
                    return new StackedAreaPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case StackedBarPlotDefinition p:
                    return new StackedBarPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case StackedBarWithLinePlotDefinition p:
                    return new StackedBarWithLinePlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                case StackedColumnPlotDefinition p:
                    return new StackedColumnPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, _selectionPipeline, commands, _resultInspector, isChartObject);
                case WaterfallPlotDefinition p:
                    return new WaterfallPlotDefinitionVM(p, pageObjectKey, colorSource, resolver, _defaultColorSchemeResolver, _projectPipeline, _viewModelFactory, commands, _selectionPipeline, _resultInspector, isChartObject);
                default:
                    // Null and unlisted types throw NotSupportedException, with a message naming
                    // the type or <null>.
                    throw new NotSupportedException($"No editor for plot definitions of type [{plotDefinition?.GetType().Name ?? "<null>"}]");
            }
        }
    }
}
