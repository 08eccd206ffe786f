/*
 * Decides whether the category axis of the selected plot has manual settings. Each selection
 * pipeline value, starting with the last result, goes through CanExecute. That step resolves a
 * plot definition key from the selection, looks up the plot definition through the result
 * inspector, fetches its category axis, and lets CanResetAxis judge the axis settings.
 * DistinctUntilChanged drops repeats before SetCanExecute stores the value and raises
 * CanExecuteChanged.
 */
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Chart;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class SelectedCategoryAxisCanResetEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IResultInspector _resultInspector;
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public SelectedCategoryAxisCanResetEvaluator(ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            _resultInspector = resultInspector;

            _subscription = selectionPipeline
                .StartWith(selectionPipeline.LastResult)
                .Select(x => x.PageObjectSelections)
                .Select(CanExecute)
                .DistinctUntilChanged()
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// The check runs only when the selection pipeline emits. Later edits to the axis settings
        /// leave the answer as it was until the selection pipeline produces a new value.
        /// </summary>
        private bool CanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            var plotDefinitionKey = ResolvePlotDefinitionKeyFromSelection(pageObjectSelections);

            if (plotDefinitionKey == null)
            {
                return false;
            }

            var axis = GetAxis(plotDefinitionKey.Value);

            if (axis == null)
            {
                return false;
            }

            return CanResetAxis(axis);
        }

        /// <summary>
        /// True as soon as any one setting is manual. For a date axis that is a manual granularity
        /// type or a manual min or max mode; for a value axis, a manual major value, min or max
        /// mode. Example: a value axis with non-manual major and min but a manual max returns true.
        /// An axis of any other settings type returns false.
        /// </summary>
        private bool CanResetAxis(ICategoryAxisSettings axis)
        {
            if (axis is DateCategoryAxisSettings dateCategoryAxis)
            {
                if (dateCategoryAxis.Granularity is ManualDateCategoryAxisGranularity)
                {
                    return true;
                }

                if (dateCategoryAxis.MinValue.Mode == AxisValueMode.Manual)
                {
                    return true;
                }

                if (dateCategoryAxis.MaxValue.Mode == AxisValueMode.Manual)
                {
                    return true;
                }
            }
            else if (axis is ValueCategoryAxisSettings valueCategoryAxis)
            {
                if (valueCategoryAxis.MajorValue.Mode == SettingMode.Manual)
                {
                    return true;
                }

                if (valueCategoryAxis.MinValue.Mode == AxisValueMode.Manual)
                {
                    return true;
                }

                if (valueCategoryAxis.MaxValue.Mode == AxisValueMode.Manual)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the inspector finds no plot definition for the key, or when the
        /// definition has no category axis; CanExecute turns either case into false.
        /// </summary>
        private ICategoryAxisSettings GetAxis(PlotDefinitionKey plotDefinitionKey)
        {
            var plotDefinitionFindResult = _resultInspector.FindPlotDefinition(plotDefinitionKey);

            if (plotDefinitionFindResult == null)
            {
                return null;
            }

            if (!(plotDefinitionFindResult.PlotDefinition is IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis))
            {
                return null;
            }

            return plotDefinitionWithCategoryAxis.CategoryAxis;
        }

        /// <summary>
        /// Reads PlotSelectionResult straight from the page-object selection rather than testing
        /// for chart or table types. When no plot selection is present, it returns null.
        /// </summary>
        private PlotDefinitionKey? ResolvePlotDefinitionKeyFromSelection(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            var plotSelectionResult = pageObjectSelections
                .MaybeExclusive()
                .PipeMaybe(x => x.PlotSelectionResult);

            if (!plotSelectionResult.HasValue)
            {
                return null;
            }

            return plotSelectionResult.Value.PlotDefinitionKey;
        }

        private void SetCanExecute(bool canExecute)
        {
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
