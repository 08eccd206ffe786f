using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Events;
using Dratanor.History;
using Dratanor.History.EventArguments;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Links the project's history stack to the presentation's undo entries, so undoing or redoing
    /// in the presentation moves the project history in step.
    /// </summary>
    public sealed class ProjectHistoryLink
    {
        private readonly HistoryStack _historyStack;
        private readonly IPresentation _presentation;
        /// <summary>
        /// Maps a presentation history point id to the id of the project step recorded at that
        /// point.
        /// </summary>
        private readonly Dictionary<int, int> _historyMapping = new Dictionary<int, int>();
        private EventListener _listener;
    
        public ProjectHistoryLink(HistoryStack historyStack, IPresentation presentation)
        {
            _historyStack = Require.NotNull(historyStack, nameof(historyStack));
            _presentation = Require.NotNull(presentation, nameof(presentation));
    
            // Weak subscriptions, so this link does not keep the history stack or the presentation
            // alive.
            _listener.SubscribeWeak<HistoryStack, HistoryStepEventArgs>(
                _historyStack.NewStep,
                HistoryStackOnNewHistoryStep);
    
            _listener.SubscribeWeak<IPresentation, HistoryChangedEventArgs>(
                _presentation.HistoryChanged,
                PresentationOnHistoryChanged);
    
            // If the project contains a history step on initialization (for example, when restoring a project from the auto-recover store), insert the latest step into the PowerPoint history.
    
            if (_historyStack.CurrentStep != null)
            {
                OnNewHistoryStep(_historyStack.CurrentStep);
            }
        }

        private void HistoryStackOnNewHistoryStep(HistoryStack sender, HistoryStepEventArgs eventArgs)
        {
            OnNewHistoryStep(eventArgs.Step);
        }

        /// <summary>
        /// Each project step opens a fresh presentation undo entry. Its point id is the key under
        /// which the step's id is stored.
        /// </summary>
        private void OnNewHistoryStep(HistoryStep step)
        {
            int historyPoint = _presentation.StartNewUndoEntry();
            _historyMapping[historyPoint] = step.Id;
        }

        /// <summary>
        /// Point ids are compared by size: a larger new id is read as a redo, a smaller one as an
        /// undo. Points with no mapped step are ignored.
        /// </summary>
        private void PresentationOnHistoryChanged(IPresentation sender, HistoryChangedEventArgs eventArgs)
        {
            // Only process regular undo/redo operations.
            if (eventArgs.NewHistoryPointId == eventArgs.OldHistoryPointId)
            {
                return;
            }
            if (eventArgs.NewHistoryPointId > eventArgs.OldHistoryPointId)
            {
                // The step recorded at the point being moved to decides whether the project must
                // also redo.
                if (!_historyMapping.TryGetValue(eventArgs.NewHistoryPointId, out int historyId))
                {
                    return;
                }
                // If the current step has the same id as the event, an Undo caused the event.
                if (_historyStack.CurrentStep == null || historyId != _historyStack.CurrentStep.Id)
                {
                    _historyStack.Redo();
                }
            }
            else
            {
                // The step recorded at the point being left decides whether the project must also
                // undo.
                if (!_historyMapping.TryGetValue(eventArgs.OldHistoryPointId, out int historyId))
                {
                    return;
                }
                // If the current step has the same id as the event, a Redo caused the event.
                if (historyId == _historyStack.CurrentStep?.Id)
                {
                    _historyStack.Undo();
                }
            }
        }
    }
}
