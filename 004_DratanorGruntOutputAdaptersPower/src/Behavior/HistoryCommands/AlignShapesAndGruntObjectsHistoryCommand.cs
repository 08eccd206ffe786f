/*
 * Aligns a mixed selection of slide shapes and page objects to one key shape in a single history
 * command. The command class carries both lists with the key shape and alignment. The handler
 * splits them into an AlignShapesHistoryCommand and an AlignGruntObjectsHistoryCommand and runs
 * their handlers in turn on the same history context.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class AlignShapesAndGruntObjectsHistoryCommand
    {
        public AlignShapesAndGruntObjectsHistoryCommand(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> shapes, ImmutableArray<IPageObject> pageObjects, IPositionShape keyShape, Alignment alignment)
        {
            Shapes = shapes;
            PageObjects = pageObjects;
            KeyShape = keyShape;
            Alignment = alignment;
        }

        public Alignment Alignment
        {
            get;
        }

        public IPositionShape KeyShape
        {
            get;
        }

        public ImmutableArray<IPageObject> PageObjects
        {
            get;
        }

        public ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> Shapes
        {
            get;
        }
    }

    public class AlignShapesAndGruntObjectsHistoryCommandHandler : IHistoryCommandHandler<AlignShapesAndGruntObjectsHistoryCommand>
    {
        /// <summary>
        /// Executes the specified history command.
        /// </summary>
        /// <param name="command">The history command.</param>
        /// <param name="ctx">The history command context.</param>
        public void Execute(AlignShapesAndGruntObjectsHistoryCommand command, IHistoryCommandContext ctx)
        {
            var shapes = command.Shapes;
            var gruntObjects = command.PageObjects;
            var keyShape = command.KeyShape;
            var alignment = command.Alignment;

            // The AlignShapesHistoryCommand constructor throws ArgumentNullException for a null
            // key shape, so a null key stops the whole command here before anything moves.
            var alignShapesCommand = new AlignShapesHistoryCommand(shapes, keyShape, alignment);
            var alignShapesHandler = new AlignShapesHistoryCommandHandler();

            var alignGruntObjectsCommand = new AlignGruntObjectsHistoryCommand(gruntObjects, keyShape, alignment);
            var alignGruntObjectsHandler = new AlignGruntObjectsHistoryCommandHandler();

            // Shapes are aligned first, after the shapes handler ensures a history step. That
            // handler skips a shape that is the key shape itself, so the key's edges read
            // afterwards by the page-object handler are unchanged.
            alignShapesHandler.Execute(alignShapesCommand, ctx);
            alignGruntObjectsHandler.Execute(alignGruntObjectsCommand, ctx);
        }
    }
}
