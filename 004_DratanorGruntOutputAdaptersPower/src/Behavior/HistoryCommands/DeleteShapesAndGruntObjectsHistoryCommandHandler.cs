/*
 * Deletes native slide shapes and then page objects by building the two narrower commands and
 * running their handlers with the same context. The shape step runs only when the command carries
 * a slide. The page object step runs unconditionally, even when the key list is empty.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public sealed class DeleteShapesAndGruntObjectsHistoryCommandHandler : IHistoryCommandHandler<DeleteShapesAndGruntObjectsHistoryCommand>
    {
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="ctx">The context.</param>
        public void Execute(DeleteShapesAndGruntObjectsHistoryCommand command, IHistoryCommandContext ctx)
        {
            var slide = command.Slide;
            var shapes = command.Shapes;
            var pageObjects = command.PageObjects;

            // Without a slide there is nothing to remove shapes from, so the shape list is ignored
            // in that case.
            if (slide.HasValue)
            {
                var deleteShapes = new DeleteShapesHistoryCommand(slide.Value, shapes);
                var shapeHandler = new DeleteShapesHistoryCommandHandler();
                // DeleteShapesHistoryCommandHandler opens the history step itself before removing
                // the shapes.
                shapeHandler.Execute(deleteShapes, ctx);
            }

            var deletePageObjects = new DeletePageObjectsHistoryCommand(pageObjects);
            var pageObjectHandler = new DeletePageObjectHistoryCommandHandler();
            // The list handler is built around a single-object handler instance and receives the
            // same context.
            var deletePageObjectsHandler = new DeletePageObjectsHistoryCommandHandler(pageObjectHandler);
            deletePageObjectsHandler.Execute(deletePageObjects, ctx);
        }
    }
}
