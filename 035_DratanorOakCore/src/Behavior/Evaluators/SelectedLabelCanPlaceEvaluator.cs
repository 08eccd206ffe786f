/*
 * Publishes whether a static customization target exists for the labels of the selected plot. Each
 * selection pipeline value, seeded with the last result, is mapped through CanExecute and repeats
 * are dropped. SetCanExecute then stores the result and raises CanExecuteChanged, and Dispose ends
 * the subscription.
 */
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class SelectedLabelCanPlaceEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public SelectedLabelCanPlaceEvaluator(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Select(x => x.PageObjectSelections)
                .Select(CanExecute)
                .DistinctUntilChanged()
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// Narrows the selections with MaybeExclusive, takes the chart or table plot selection, and
        /// asks for a label customization target. The answer is simply whether a target value came
        /// back.
        /// </summary>
        private bool CanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            return pageObjectSelections
                .MaybeExclusive()
                .PipeMaybe(GetPlotSelectionResult)
                .PipeMaybe(GetLabelStaticCustomizationTarget)
                .HasValue;
        }

        /// <summary>
        /// Pairs the plot definition key with the plot's label selection and leaves the decision to
        /// StaticCustomizationTarget.FromSelection; an empty result there makes the command
        /// unavailable.
        /// </summary>
        private Maybe<StaticCustomizationPlotTarget> GetLabelStaticCustomizationTarget(PlotSelectionResult plotSelectionResult)
        {
            var plotSelection = plotSelectionResult.PlotSelection;

            PlotDefinitionKey plotDefinitionKey = plotSelection.PlotDefinitionKey;
            ILabelSelection labelSelection = plotSelection.LabelSelection;

            return StaticCustomizationTarget.FromSelection(plotDefinitionKey, labelSelection);
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called only after DistinctUntilChanged, so each call follows an actual change of the
        /// answer.
        /// </summary>
        private void SetCanExecute(bool canExecute)
        {
            _canExecute = canExecute;
            OnCanExecuteChanged();
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// Chart and table object selections are the only kinds that yield a plot selection here.
        /// Any other page-object selection returns Maybe&lt;PlotSelectionResult&gt;.Empty, which
        /// makes CanExecute false.
        /// </summary>
        public Maybe<PlotSelectionResult> GetPlotSelectionResult(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            if (pageObjectSelectionResult is ChartObjectSelectionResult chartObjectSelectionResult)
            {
                return chartObjectSelectionResult.PlotSelectionResult;
            }

            if (pageObjectSelectionResult is TableObjectSelectionResult tableObjectSelectionResult)
            {
                return tableObjectSelectionResult.PlotSelectionResult;
            }

            return Maybe<PlotSelectionResult>.Empty;
        }
    }
}
