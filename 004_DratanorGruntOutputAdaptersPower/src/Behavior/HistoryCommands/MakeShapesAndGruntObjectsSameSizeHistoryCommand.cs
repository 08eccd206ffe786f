/*
 * Resizes shapes and page objects together to a key shape's width, height or both. It builds the
 * two single-group commands from the same inputs and runs their handlers in turn on one context,
 * shapes first and then page objects.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class MakeShapesAndGruntObjectsSameSizeHistoryCommand
    {

        public MakeShapesAndGruntObjectsSameSizeHistoryCommand(
           ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> pageObjects, IPositionShape keyShape, SizeFlag size)
        {
            Shapes = shapes;
            PageObjects = pageObjects;
            KeyShape = keyShape;
            Size = size;
        }

        public IPositionShape KeyShape { get; }

        public ImmutableArray<IPageObject> PageObjects { get; }

        public ImmutableArray<IObject> Shapes { get; }

        public SizeFlag Size { get; }
    }

    public class MakeShapesAndGruntObjectsSameSizeHistoryCommandHandler
        : IHistoryCommandHandler<MakeShapesAndGruntObjectsSameSizeHistoryCommand>
    {
        public void Execute(MakeShapesAndGruntObjectsSameSizeHistoryCommand command, IHistoryCommandContext ctx)
        {
           ImmutableArray<IObject> shapes = command.Shapes;
            ImmutableArray<IPageObject> targetPageObjects = command.PageObjects;
           IPositionShape keyShape = command.KeyShape;
            SizeFlag size = command.Size;

            // The shape command rejects a null key shape here, before either group is changed. An
            // unsupported size flag makes the shape handler throw first, so the page objects are
            // then left as they were.
            var shapeCommand = new MakeShapesSameSizeHistoryCommand(shapes, keyShape, size);
            var shapeHandler = new MakeShapesSameSizeHistoryCommandHandler();
            var pageObjectCommand = new MakeGruntObjectsSameSizeHistoryCommand(targetPageObjects, keyShape, size);
            var pageObjectHandler = new MakeGruntObjectsSameSizeHistoryCommandHandler();
            // The shape handler calls EnsureHistoryStep on the shared context before making its
            // changes. The page object handler then runs on that same context.
            shapeHandler.Execute(shapeCommand, ctx);
            pageObjectHandler.Execute(pageObjectCommand, ctx);

        }
    }
}
