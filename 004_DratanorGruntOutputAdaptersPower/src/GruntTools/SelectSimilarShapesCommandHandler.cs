/*
 * Selects the shapes that share a given trait with the one shape currently selected. Execute
 * builds a new SelectSimilarShapesService over the stored document window. It then calls
 * SelectShapes with the command's trait only when the selection is a single shape, and it leaves
 * any other selection untouched with no error.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    [TrackMetric("3279ea21-d9a4-43af-9c48-3260ca421785")]
    public sealed class SelectSimilarShapesCommandHandler : ICommandHandler<SelectSimilarShapesCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        public SelectSimilarShapesCommandHandler(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(SelectSimilarShapesCommand command, ICommandContext ctx)
        {
            var selectionService = new SelectSimilarShapesService(_documentWindow);

            if (_documentWindow.Selection is ISingleShapeSelection)
            {
                selectionService.SelectShapes(command.SelectionTrait);
            }
        }
    }
}
