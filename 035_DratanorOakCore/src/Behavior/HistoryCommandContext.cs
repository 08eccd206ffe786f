/*
 * Groups the changes made while one command runs into a single undo step on the history stack. The
 * first call to Run or EnsureHistoryStep opens a new step, and each later call adds its transition
 * to that same step. Project processes are run against the pipeline's latest project and recorded
 * as project transitions, while selection processes go to the active window's selection pipeline.
 */
using System;
using Dratanor.History;
using Dratanor.History.Transitions;
using Dratanor.Library.Threading;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Processes;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Behavior
{
    internal sealed class HistoryCommandContext : IHistoryCommandContext
    {
        #region Private Fields

        private readonly HistoryStack _historyStack;
        /// <summary>
        /// Set by the first Run or EnsureHistoryStep and never reset here, so one context opens at
        /// most one step.
        /// </summary>
        private readonly InterlockedBoolean _hasStartedStep = new InterlockedBoolean(false);
        private readonly Session _session;

        #endregion

        #region Constructor

        public HistoryCommandContext(Session session, HistoryStack historyStack)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _historyStack = historyStack ?? throw new ArgumentNullException(nameof(historyStack));
        }

        #endregion

        #region Public Methods

        public void EnsureHistoryStep()
        {
            if (_hasStartedStep.CompareExchangeTo(true) == false)
            {
                _historyStack.StartNewStep();
            }
        }

        public void Run(Action progress, Action regress)
        {
            Run(new HistoryTransition(progress, regress));
        }

        public void Run(IHistoryTransition transition)
        {
            if (_hasStartedStep.CompareExchangeTo(true) == false)
            {
                _historyStack.StartNewStep();
            }

            _historyStack.Run(transition);
        }

        public void Run(IProjectProcess projectProcess)
        {
            // The new project is computed here, from the pipeline's current last result, before
            // the transition runs.
            var project = projectProcess.ProcessProject(_session.Pipeline.LastResult.Project);
            Run(new ProjectHistoryTransition(_session.Pipeline, project));
        }

        public void Run(IProcess<DocumentModel.Project, DocumentModel.Project> process)
        {
            Run(new ProjectHistoryTransition(_session.Pipeline, process.Resolve(_session.Pipeline.LastResult.Project)));
        }

        public void Run(ISelectionProcess selectionProcess)
        {
            Run(new SelectionHistoryTransition(_session.Interaction.GlobalUIManager.ActiveWindow.SelectionPipeline, selectionProcess));
        }

        #endregion
    }
}
