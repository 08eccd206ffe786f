/*
 * Publishes whether a hide-column command can run for the current selection. The selection
 * pipeline, seeded with its last result, is mapped through CanExecute and deduplicated. Each new
 * value is stored and announced by SetCanExecute, and Dispose ends the subscription.
 */
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class CanHideSelectedGanttColumnEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public CanHideSelectedGanttColumnEvaluator(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline;

            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Select(x => x.PageObjectSelections)
                .Select(CanExecute)
                .DistinctUntilChanged()
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// True only when ExclusiveOrDefault returns a Gantt object selection. A null result or any
        /// other page-object type gives false.
        /// </summary>
        private bool CanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            IPageObjectSelectionResult pageObjectSelectionResult = pageObjectSelections.ExclusiveOrDefault();
            if (pageObjectSelectionResult is null)
            {
                return false;
            }

            if (!(pageObjectSelectionResult is GanttObjectSelectionResult ganttObjectSelectionResult))
            {
                return false;
            }

            // The negated IsColumnSelected check means a Gantt selection that includes
            // GanttColumn.PlotColumnKey yields false, while one covering only other columns yields
            // true.
            return !ganttObjectSelectionResult.IsColumnSelected(GanttColumn.PlotColumnKey);
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs only after DistinctUntilChanged, so each call carries a value different from the
        /// previous one and the event is raised once per flip.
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
    }
}
