/*
 * Builds the "Labels" context-menu entry for one chart, with sub-entries for segment, total,
 * category and value-axis labels. The parent check box runs the enable/disable chart-label history
 * commands. Each sub-entry toggles a SetLabelPlacementCommand on the chart's plot definition
 * between a visible placement and LabelPlacementNone. Every check state is read from the session
 * pipeline: the chart's result is found by its page object key, and a predicate over the
 * annotations in its package decides it. Which sub-entries appear depends on the plot definition's
 * type when the menu is built.
 */
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Oak.Core.SyntaxStructure;
using SetLabelPlacementCommand = Dratanor.Oak.Core.Commands.SetLabelPlacementCommand;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class ChartObjectLabelsMenuItem : IContextMenuItem
    {
        /// <summary>
        /// Read only while the menu is being built, for its structure, plot definition key and key;
        /// later check states come from fresh pipeline results instead.
        /// </summary>
        private readonly ChartObject _chartObject;
        /// <summary>
        /// Captured once so that each new project result in the pipeline can be searched for this
        /// chart's result.
        /// </summary>
        private readonly PageObjectKey _pageObjectKey;
        private readonly IUIManager _uiManager;

        public ChartObjectLabelsMenuItem(ChartObject chartObject, IUIManager uiManager)
        {
            _pageObjectKey = chartObject.Key;

            _chartObject = chartObject ?? throw new ArgumentNullException(nameof(chartObject));
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
        }

        /// <summary>
        /// Offered for every plot definition type, unlike the other sub-entries. Checking places
        /// all category labels outside on every axis position; unchecking removes them.
        /// </summary>
        private CheckableExtendedContextMenuItem AddCategoryLabelsMenuItem()
        {
            // StartWith replays LastResult, so the check box shows the current state as soon as it
            // subscribes rather than after the next pipeline run. Results that lack this chart, or
            // whose page object result is not a ChartObjectResult, are filtered out, so they send
            // nothing to the callback.
            CheckableItemVM checkableItemVM = new CheckableItemVM(
                checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(AxisLabelPlacementOutside.All,
                        new AllCategoryLabelCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementNone.Instance,
                        new AllCategoryLabelCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                selectionChanged: callback =>
                    _uiManager.Session.Pipeline
                    .StartWith(_uiManager.Session.Pipeline.LastResult)
                    .Select(x => x.FindPageObjectResult(_pageObjectKey))
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .OfType<ChartObjectResult>()
                    .Select(CategoryLabelsEnabled)
                    .Subscribe(callback));

            return new CheckableExtendedContextMenuItem(checkableItemVM)
            {
                Header = "Category labels"
            };
        }

        /// <summary>
        /// Uses an out parameter and a bool so the caller can skip the entry. When the plot
        /// definition is not an IStaticStylePlotDefinition, it yields false and a null item.
        /// </summary>
        private bool AddSegmentLabelsMenuItem(out CheckableExtendedContextMenuItem menuItem)
        {
            if (!(_chartObject.Structure.PlotDefinition is IStaticStylePlotDefinition))
            {
                menuItem = null;
                return false;
            }

            // Checking places labels inside each series at the center; unchecking sets
            // LabelPlacementNone for all series. The state comes from SegmentLabelsEnabled, which
            // ignores series labels that are already set to none.
            CheckableItemVM checkableItemVM = new CheckableItemVM(
                checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementInside.Center,
                        new AllSeriesCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementNone.Instance,
                        new AllSeriesCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                selectionChanged: callback =>
                    _uiManager.Session.Pipeline
                    .StartWith(_uiManager.Session.Pipeline.LastResult)
                    .Select(x => x.FindPageObjectResult(_pageObjectKey))
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .OfType<ChartObjectResult>()
                    .Select(SegmentLabelsEnabled)
                    .Subscribe(callback));

            menuItem = new CheckableExtendedContextMenuItem(checkableItemVM)
            {
                Header = "Segment labels"
            };

            return true;
        }

        /// <summary>
        /// Both conditions must hold. For example, a StackedBarWithLinePlotDefinition that is not
        /// an IStaticStylePlotDefinition still yields false and no item.
        /// </summary>
        private bool AddTotalLabelsMenuItem(out CheckableExtendedContextMenuItem menuItem)
        {
            if (!SupportsTotalLabels(_chartObject.Structure.PlotDefinition)
                || !(_chartObject.Structure.PlotDefinition is IStaticStylePlotDefinition))
            {
                menuItem = null;
                return false;
            }

            // Total labels are placed outside, not inside like segment labels.
            CheckableItemVM checkableItemVM = new CheckableItemVM(
                checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementOutside.Instance,
                        new AllTotalLabelsCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementNone.Instance,
                        new AllTotalLabelsCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                selectionChanged: callback =>
                    _uiManager.Session.Pipeline
                    .StartWith(_uiManager.Session.Pipeline.LastResult)
                    .Select(x => x.FindPageObjectResult(_pageObjectKey))
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .OfType<ChartObjectResult>()
                    .Select(TotalLabelsEnabled)
                    .Subscribe(callback));

            menuItem = new CheckableExtendedContextMenuItem(checkableItemVM)
            {
                Header = "Total labels"
            };

            return true;
        }

        /// <summary>
        /// Reports that the entry is unavailable by returning null, not through an out parameter;
        /// CreateMenuItem checks for that null.
        /// </summary>
        private CheckableExtendedContextMenuItem AddValueAxisLabelsMenuItem()
        {
            if (!(_chartObject.Structure.PlotDefinition is IStaticStylePlotDefinition))
            {
                return null;
            }

            CheckableItemVM checkableItemVM = new CheckableItemVM(
                checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(AxisLabelPlacementOutside.All,
                        new AllValueAxisLabelCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new SetLabelPlacementCommand(LabelPlacementNone.Instance,
                        new AllValueAxisLabelCustomizationTarget(),
                        _chartObject.Structure.PlotDefinition.Key))),
                selectionChanged: callback =>
                    _uiManager.Session.Pipeline
                    .StartWith(_uiManager.Session.Pipeline.LastResult)
                    .Select(x => x.FindPageObjectResult(_pageObjectKey))
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .OfType<ChartObjectResult>()
                    .Select(ValueAxisLabelsEnabled)
                    .Subscribe(callback));

            return new CheckableExtendedContextMenuItem(checkableItemVM)
            {
                Header = "Value labels"
            };
        }

        /// <summary>
        /// Returns true as soon as any one label kind is enabled, checking total, category, segment
        /// and value-axis labels in that order. A chart that has only category labels therefore
        /// gives true. Total labels are consulted only for plot definitions that support them.
        /// </summary>
        private static bool AllLabelsSelected(ChartObjectResult result)
        {
            // Reads the plot definition from the result's own chart, so the decision follows the
            // latest pipeline result.
            if (SupportsTotalLabels(result.ChartObject.Structure.PlotDefinition))
            {
                if (TotalLabelsEnabled(result))
                {
                    return true;
                }
            }

            if (CategoryLabelsEnabled(result))
            {
                return true;
            }

            if (SegmentLabelsEnabled(result))
            {
                return true;
            }

            if (ValueAxisLabelsEnabled(result))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any CategoryLabelAnnotation in the package counts as enabled, whatever its placement.
        /// </summary>
        private static bool CategoryLabelsEnabled(ChartObjectResult result)
        {
            return result
                .Package
                .FindBySelector(new AnnotationTypeSelector<CategoryLabelAnnotation>()).Any();
        }

        /// <summary>
        /// Unlike the other predicates, this one counts only series label annotations whose
        /// placement differs from LabelPlacementNone.Instance. A package whose series labels are
        /// all set to none gives false.
        /// </summary>
        private static bool SegmentLabelsEnabled(ChartObjectResult result)
        {
            return result
                .Package
                .FindBySelector(new AnnotationTypeSelector<SeriesLabelAnnotation>())
                .Select(x => x.Current.Annotation)
                .OfType<SeriesLabelAnnotation>()
                .Where(x => x.LabelPlacement != LabelPlacementNone.Instance)
                .Any();
        }

        /// <summary>
        /// Because this uses an `is` test, StackedBarWithLinePlotDefinition and any type derived
        /// from it are the only plot definitions that support total labels.
        /// </summary>
        private static bool SupportsTotalLabels(IPlotDefinition plotDefinition)
        {
            if (plotDefinition is StackedBarWithLinePlotDefinition)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Presence of any total label annotation counts as enabled; placement is not examined.
        /// </summary>
        private static bool TotalLabelsEnabled(ChartObjectResult result)
        {
            return result
                .Package
                .FindBySelector(new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>()).Any();
        }

        /// <summary>
        /// Presence of any value-axis label annotation counts as enabled, across all value axes.
        /// </summary>
        private static bool ValueAxisLabelsEnabled(ChartObjectResult result)
        {
            return result
                .Package
                .FindBySelector(new AnnotationTypeSelector<ValueAxisLabelAnnotation>()).Any();
        }

        /// <summary>
        /// The parent entry is keyed by the chart's page object key, so its commands act on the
        /// chart as a whole rather than on its plot definition.
        /// </summary>
        public object CreateMenuItem()
        {
            CheckableItemVM checkableItemVM = new CheckableItemVM(
                checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new EnableChartObjectLabelsHistoryCommand(_chartObject.Key))),
                uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                    new DisableChartObjectLabelsHistoryCommand(_chartObject.Key))),
                selectionChanged: callback =>
                    _uiManager.Session.Pipeline
                    .StartWith(_uiManager.Session.Pipeline.LastResult)
                    .Select(x => x.FindPageObjectResult(_pageObjectKey))
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .OfType<ChartObjectResult>()
                    .Select(AllLabelsSelected)
                    .Subscribe(callback));

            CheckableExtendedContextMenuItem checkableExtendedContextMenuItem = new CheckableExtendedContextMenuItem(checkableItemVM)
            {
                Header = "Labels"
            };

            // Sub-entries are added in a fixed order: segment, total, category, value axis.
            // Entries that are unavailable are left out.
            if (AddSegmentLabelsMenuItem(out CheckableExtendedContextMenuItem segmentLabelsMenuItem))
            {
                checkableExtendedContextMenuItem.Items.Add(segmentLabelsMenuItem);
            }

            if (AddTotalLabelsMenuItem(out CheckableExtendedContextMenuItem totalLabelItem))
            {
                checkableExtendedContextMenuItem.Items.Add(totalLabelItem);
            }

            // Category labels are always added, without a type check.
            checkableExtendedContextMenuItem.Items.Add(AddCategoryLabelsMenuItem());

            CheckableExtendedContextMenuItem valueAxisLabelsMenuItem = AddValueAxisLabelsMenuItem();
            if (valueAxisLabelsMenuItem != null)
            {
                checkableExtendedContextMenuItem.Items.Add(valueAxisLabelsMenuItem);
            }

            return checkableExtendedContextMenuItem;
        }
    }
}
