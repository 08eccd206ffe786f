/*
 * Duplicates the command's slide objects with the host's own shape duplication and then selects
 * the copies. The shapes are collected into a range on the active slide. That range is duplicated
 * inside a history step, and an empty page selection is pushed before the duplicates are selected.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    [VisualizeProgress]
    [TrackMetric("9210fd76-a77d-4fe5-a4e3-242732a25668")]
    public sealed class NativeDuplicateSelectedSlideObjectsCommandHandler : ICommandHandler<DuplicateSelectedSlideObjectsCommand,ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly ISelectionPipeline _selectionPipeline;


        public NativeDuplicateSelectedSlideObjectsCommandHandler(ISelectionPipeline selectionPipeline, IDocumentWindow documentWindow)
        {
            _selectionPipeline = selectionPipeline;
            _documentWindow = documentWindow;
        }

        public void Execute(DuplicateSelectedSlideObjectsCommand command, ICommandContext ctx)
        {
            var objects = command.SlideObjects.Select(x => x.Shape).ToImmutableArray();

            // The shapes are projected before this check, but without an active slide there is no
            // shape collection to build a range from. The command then ends before any history
            // step is opened.
            if (_documentWindow.ActiveSlide == null) return;


            // The history step is ensured before the slide changes, so the duplication happens
            // inside it.
            ctx.EnsureHistoryStep();
            using (var range = _documentWindow.ActiveSlide.Shapes.Range(objects))
            using (var duplicate = range.Duplicate())
            {
                // The empty selection is pushed while the range and the duplicate are still
                // undisposed, just before the copies are selected.
                _selectionPipeline.Push(PageSelection.Empty);
                duplicate.Select();
            }

        }
    }
}
