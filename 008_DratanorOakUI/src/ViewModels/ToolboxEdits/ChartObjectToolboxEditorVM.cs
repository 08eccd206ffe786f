/*
 * Builds the toolbox editors for one chart: it reads the chart and resolves its plot type, sets
 * the Show flags from that type, and then creates every editor against the same page object key,
 * plot definition key and customization targets. After that, one result subscription pushes
 * outside changes to the colour scheme, font size and font colour back into their editors. The
 * editors and that subscription sit in one disposable that is replaced on each Set, so editors
 * from an earlier call stop listening once a new chart is set. Bindings are told that everything
 * changed only after the whole set has been built.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// The toolbox a chart opens with: its type, colour scheme, text, number format, axes, legend and labels, the
    /// groups shown by the kind of its plot.
    /// </summary>
    public sealed class ChartObjectToolboxEditorVM : ViewModelBase, IChartObjectToolboxEditorVM, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IPlotDefinitionInspector _plotDefinitionInspector;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Holds the composite from the latest Set; assigning a new one disposes the one it
        /// replaces, so each Set tears down the editors and subscription of the call before it.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private readonly IViewModelFactory _viewModelFactory;

        public ChartObjectToolboxEditorVM(IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector,
            IProjectPipeline projectPipeline, IPlotDefinitionInspector plotDefinitionInspector)
        {
            _viewModelFactory = viewModelFactory;
            _commands = commands;
            _resultInspector = resultInspector;
            _projectPipeline = projectPipeline;
            _plotDefinitionInspector = plotDefinitionInspector;
        }

        /// <summary>
        /// The view uses these flags to pick its groups; Set recomputes them all from the plot type
        /// on every call.
        /// </summary>
        public bool ShowClusteredProperties { get; private set; }
        public bool ShowAreaProperties { get; private set; }
        public bool ShowBarProperties { get; private set; }
        public bool ShowLineProperties { get; private set; }
        public bool ShowScatterProperties { get; private set; }
        public bool ShowPieProperties { get; private set; }
        public bool ShowChangeChartType { get; private set; }
        public bool ShowFullSeriesProperties { get; private set; }
        /// <summary>
        /// Unlike the flags above, these two have public setters; Set overwrites HasLineSeries on
        /// every call.
        /// </summary>
        public bool HasLineSeries { get; set; }
        public bool ShowSecondaryAxis { get; set; }

        public PlotDefinitonPropertyEditVM PlotTypeProperty { get; private set; }
        public ColorSchemeSelectorVM ColorProperty { get; private set; }
        public ToolboxTypefaceEditVM FontProperty { get; private set; }
        public ToolboxNumberFormatDecimalEditVM DecimalsProperty { get; private set; }
        public NumberFormatControlCollectionVM NumberFormatControlCollectionProperty { get; private set; }
        public IToolboxFontSizePropertyVM FontSizeProperty { get; private set; }
        public HorizontalValueAxisToggleVM HorizontalAxisProperty { get; private set; }
        public VerticalValueAxisToggleVM VerticalAxisProperty { get; private set; }
        public ChartObjectLegendToggleVM ToggleLegendProperty { get; private set; }
        public ToolboxNumberFormatMagnitudeEditVM NumberFormatMagnitudeProperty { get; private set; }
        public ToolboxForegroundPropertyVM FontColorProperty { get; private set; }
        public SmoothLineToggleVM SmoothLinesProperty { get; private set; }
        public TransposeDataToggleVM TransposeDataProperty { get; private set; }
        public IAllExternalPieLabelToggleVM PieExternalLabelProperty { get; private set; }
        public IAllInternalPieLabelToggleVM PieLabelProperty { get; private set; }
        public IToolboxSeriesSegmentLabelPropertyVM SegmentLabelProperty { get; private set; }
        public IToolboxCategoryTotalLabelPropertyVM TotalLabelsProperty { get; private set; }
        public IScatterPointLabelToggleVM ScatterSeriesLabelProperty { get; private set; }
        public IFullSeriesLabelToggleVM FullSeriesLabelProperty { get; private set; }
        public AddAuxiliaryButtonVM AddAuxiliaryProperty { get; private set; }

        /// <summary>
        /// The editors are built anew on each call, over the chart's one plot; the font family source is the page's,
        /// which the typeface editor finds itself. The text controls edit all the chart's text, the number format
        /// controls its series and total labels, the label toggles the labels of all its series.
        /// </summary>
        public void Set(PageObjectKey pageObjectKey, IColorSchemeResolver colorSchemeResolver, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource)
        {
            // The chart is read once from the current result; a key with no chart result throws
            // before any flag or editor changes.
            var chartObject = _resultInspector.FindPageObjectResult<ChartObjectResult>(pageObjectKey)?.ChartObject
                ?? throw new InvalidOperationException($"No chart has the key [{pageObjectKey}]");
            var plotDefinition = chartObject.Structure.PlotDefinition;
            var plotDefinitionKey = plotDefinition.Key;
            // The plot type is nullable; when it does not resolve, none of the pattern tests below
            // match, so every Show flag, ShowChangeChartType and HasLineSeries come out false.
            var plotType = _plotDefinitionInspector.ResolvePlotType(plotDefinitionKey);
            // The targets below are shared by several editors, so the text, series and marker
            // editors all address the same selections; labelTargets pairs series labels with total
            // labels for the three number format editors.
            var textTarget = new AllTextCustomizationTarget();
            var seriesTarget = new AllSeriesCustomizationTarget();
            var markerTarget = new AllSeriesMarkerCustomizationTarget();
            var labelTargets = ImmutableArray.Create<IStaticCustomizationTarget>(new AllSeriesLabelCustomizationTarget(), new AllTotalLabelsCustomizationTarget());

            // Each type falls in at most one group. Example: ClusteredBarWithLine sets
            // ShowClusteredProperties and, below, HasLineSeries; MekkoStacked sets only
            // ShowBarProperties; Bubble sets only ShowScatterProperties.
            ShowClusteredProperties = plotType is PlotType.ClusteredColumn or PlotType.ClusteredBar or PlotType.ClusteredColumnWithLine or PlotType.ClusteredBarWithLine;
            ShowBarProperties = plotType is PlotType.StackedColumn or PlotType.StackedBar or PlotType.Stacked100Column or PlotType.Stacked100Bar
                or PlotType.StackedColumnWithLine or PlotType.StackedBarWithLine or PlotType.MekkoStacked or PlotType.Mekko100;
            ShowAreaProperties = plotType is PlotType.StackedArea or PlotType.StackedAreaVertical or PlotType.Stacked100Area or PlotType.Stacked100AreaVertical;
            ShowLineProperties = plotType is PlotType.LinePlot or PlotType.LinePlotVertical or PlotType.LinePlotIndexed or PlotType.LinePlotWithConfidence;
            ShowScatterProperties = plotType is PlotType.Scatter or PlotType.Bubble;
            ShowPieProperties = plotType is PlotType.Pie or PlotType.Donut;
            ShowChangeChartType = plotType.HasValue;
            // Only standard plot definitions are asked for their label types; for any other
            // definition the null left by the cast is not equal to true, so the flag is false.
            ShowFullSeriesProperties = (plotDefinition as IStandardPlotDefinition)?.GetSeriesLabelTypes().Contains(SeriesLabelType.Full) == true;
            // The combined charts carry their lines beside the bars.
            HasLineSeries = ShowLineProperties || plotType is PlotType.StackedColumnWithLine or PlotType.ClusteredColumnWithLine
                or PlotType.StackedBarWithLine or PlotType.ClusteredBarWithLine;

            // Each editor from here on is new and is bound to this call's keys; the editors in the
            // composite at the end are disposed when a later Set replaces it.
            PlotTypeProperty = new PlotDefinitonPropertyEditVM(pageObjectKey, plotType, _commands);
            // The callback bakes and runs a SetColorSchemeCommand against the plot definition key
            // each time a scheme is picked.
            ColorProperty = new ColorSchemeSelectorVM(
                plotDefinition.ColorKey,
                _projectPipeline,
                colorSchemeResolver,
                colorSource.ToConverter(),
                DiscreteBrushRowPreference.SingleRow,
                pointer => _commands.Bake(new SetColorSchemeCommand(pointer, plotDefinitionKey)).Execute());

            // The typeface source reads and writes the chart's text through textTarget, the same
            // target the result subscription uses.
            FontProperty = _viewModelFactory.Create<ToolboxTypefaceEditVM>(vm =>
                vm.Set(new ChartToolboxTypefaceSource(pageObjectKey, _commands, _resultInspector, textTarget)));
            // The size and colour sources stay in locals because the subscription below feeds
            // outside changes into them; their callbacks set size and colour on the whole chart
            // object by its page object key.
            var fontSizeSource = new ToolboxFontSizeSelectorSource(size => _commands.Bake(new SetChartObjectFontSizeCommand(size, pageObjectKey)).Execute());
            FontSizeProperty = _viewModelFactory.Create<IToolboxFontSizePropertyVM>(vm => vm.Set(fontSizeSource));
            var fontColorSource = new ToolboxFontColorSelectorSource(color => _commands.Bake(new SetChartObjectFontColorCommand(color, pageObjectKey)).Execute());
            FontColorProperty = ToolboxForegroundPropertyVM.Create(colorSource, fontColorSource);

            // The decimals, magnitude and format controls share labelTargets, so a change reaches
            // the series labels and total labels together.
            DecimalsProperty = new ToolboxNumberFormatDecimalEditVM(pageObjectKey, plotDefinitionKey, _commands, _resultInspector, labelTargets);
            NumberFormatMagnitudeProperty = new ToolboxNumberFormatMagnitudeEditVM(pageObjectKey, plotDefinitionKey, _commands, _resultInspector, labelTargets);
            NumberFormatControlCollectionProperty = new NumberFormatControlCollectionVM(_viewModelFactory, pageObjectKey,
                new ChartToolboxNumberFormatValueSource(pageObjectKey, plotDefinitionKey, _commands, _resultInspector, labelTargets));

            // The toggles are created through the factory, which supplies their injected services,
            // and are then bound to this chart's keys.
            HorizontalAxisProperty = _viewModelFactory.Create<HorizontalValueAxisToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey));
            VerticalAxisProperty = _viewModelFactory.Create<VerticalValueAxisToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey));
            ToggleLegendProperty = _viewModelFactory.Create<ChartObjectLegendToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey));
            SmoothLinesProperty = _viewModelFactory.Create<SmoothLineToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey));
            TransposeDataProperty = _viewModelFactory.Create<TransposeDataToggleVM>(vm => vm.Set(pageObjectKey));
            // The pie and scatter label toggles, the full series toggle and the segment and total
            // label editors all share seriesTarget; the segment and total label editors also share
            // markerTarget.
            PieExternalLabelProperty = _viewModelFactory.Create<IAllExternalPieLabelToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget));
            PieLabelProperty = _viewModelFactory.Create<IAllInternalPieLabelToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget));
            SegmentLabelProperty = _viewModelFactory.Create<IToolboxSeriesSegmentLabelPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget, markerTarget));
            TotalLabelsProperty = _viewModelFactory.Create<IToolboxCategoryTotalLabelPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget, markerTarget));
            ScatterSeriesLabelProperty = _viewModelFactory.Create<IScatterPointLabelToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget));
            FullSeriesLabelProperty = _viewModelFactory.Create<IFullSeriesLabelToggleVM>(vm => vm.Set(pageObjectKey, plotDefinitionKey, seriesTarget));
            // Its options are computed from the chart object read above, so they reflect the chart
            // as it stood at this call.
            AddAuxiliaryProperty = new AddAuxiliaryButtonVM(chartObject, _projectPipeline, _commands);

            // A scheme, size or colour set elsewhere (undo, another editor) is shown without being applied again.
            var sourceSubscription = _resultInspector.ObservePageObjectResult<ChartObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // Each result supplies its own colour key and package, and the text selector
                    // is taken from textTarget again each time, so all three editors show the
                    // newest state.
                    ColorProperty.UpdateFromSource(x.ChartObject.Structure.PlotDefinition.ColorKey);
                    // The font size source takes the package wrapped in a Maybe, while the font
                    // colour source takes it directly.
                    fontSizeSource.UpdateFromSource(new Maybe<ISyntaxPackageResult>(x.Package), textTarget.GetSelector());
                    fontColorSource.UpdateFromSource(x.Package, textTarget.GetSelector());
                });

            // Disposing this composite ends the result subscription together with the editors
            // listed here.
            _subscription.Disposable = new CompositeDisposable(sourceSubscription, FontProperty, FontSizeProperty, FontColorProperty, 
                
                NumberFormatMagnitudeProperty, NumberFormatControlCollectionProperty, HorizontalAxisProperty, VerticalAxisProperty, ToggleLegendProperty,
                SmoothLinesProperty, TransposeDataProperty, PieExternalLabelProperty, PieLabelProperty, SegmentLabelProperty, TotalLabelsProperty,
                ScatterSeriesLabelProperty, FullSeriesLabelProperty, AddAuxiliaryProperty);

            // An empty property name tells bindings that every property may have changed, so the
            // view rereads all flags and editors at once.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// SerialDisposable also disposes any composite assigned after this call, so a Set made
        /// after Dispose releases its editors at once.
        /// </summary>
        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
