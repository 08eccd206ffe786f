using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Process;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Command data for swapping one template-driven page object with an ordinary slide shape; both
    /// arguments are required.
    /// </summary>
    public class SwapGruntObjectAndShapeHistoryCommand
    {
        public SwapGruntObjectAndShapeHistoryCommand(IPageObject pageObject, IObject shape)
        {
            this.PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            this.Shape = shape ?? throw new ArgumentNullException(nameof(shape));
        }

        public IPageObject PageObject { get; }

        public IObject Shape { get; }

    }

    public class SwapGruntObjectAndShapeHistoryCommandHandler : IHistoryCommandHandler<SwapGruntObjectAndShapeHistoryCommand>
    {
        /// <summary>
        /// Each side keeps its own size and takes the other's top-left corner; only the corners are
        /// exchanged.
        /// </summary>
        public void Execute(SwapGruntObjectAndShapeHistoryCommand command, IHistoryCommandContext ctx)
        {
            var pageObject = command.PageObject;
            var shape = command.Shape;

            // Position of page object must be bounds defintion and we need
            // it to get the position not relative to other page objects
            if (!(pageObject.Position is IBoundsDefinition boundsPos))
            {
                throw new InvalidOperationException("Cannot swap a pageobject that has no position");
            }

            // Build new position for go
            var newPos = CustomPositionDefinition.Create(new Rectangle(shape.Left, shape.Top, boundsPos.Bounds.Width, boundsPos.Bounds.Height));

            // Opened before the shape is touched so that the direct shape edit and the page object
            // process undo together as one step.
            ctx.EnsureHistoryStep();

            // Set shape position to that of the page object
            shape.Left = (float)boundsPos.Bounds.Left;
            shape.Top = (float)boundsPos.Bounds.Top;

            // Transform the go to a command that reapplies precondition and sets documentstate
            ctx.Run(new SetPageObjectPositionProcess(pageObject.Key, newPos));

        }

    }
}
