/*
 * Resizes page objects to match a key shape in width, height or both, as chosen by a SizeFlag. The
 * handler picks one of three rectangle builders from the flag. For each page object it builds a
 * rectangle from the object's current bounds and runs a position process on the context to apply
 * it. Left and top are always kept, so objects grow or shrink from their top-left corner.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Process;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class MakeGruntObjectsSameSizeHistoryCommand
    {
        public MakeGruntObjectsSameSizeHistoryCommand(
            ImmutableArray<IPageObject> targetPageObjects,
            IPositionShape keyShape, SizeFlag size)
        {
            TargetPageObjects = targetPageObjects;
            KeyShape = keyShape;
            Size = size;
        }

        public IPositionShape KeyShape { get; }
        public SizeFlag Size { get; }

        public ImmutableArray<IPageObject> TargetPageObjects { get; }

    }

    public class MakeGruntObjectsSameSizeHistoryCommandHandler
        : IHistoryCommandHandler<MakeGruntObjectsSameSizeHistoryCommand>
    {
        /// <summary>
        /// The three builders share one signature so that any of them fits the Func chosen in
        /// Execute. Each keeps the current left and top and swaps in the key shape's height, width,
        /// or both.
        /// </summary>
        private Rectangle GetHeightSetRectangle(IPositionShape keyShape, Rectangle currentBounds) =>
            new Rectangle(currentBounds.Left, currentBounds.Top, currentBounds.Width, keyShape.Height);

        private Rectangle GetWidthAndHeightSetRectangle(IPositionShape keyShape, Rectangle currentBounds) =>
            new Rectangle(currentBounds.Left, currentBounds.Top, keyShape.Width, keyShape.Height);

        private Rectangle GetWidthSetRectangle(IPositionShape keyShape, Rectangle currentBounds) =>
            new Rectangle(currentBounds.Left, currentBounds.Top, keyShape.Width, currentBounds.Height);

        public void Execute(MakeGruntObjectsSameSizeHistoryCommand command, IHistoryCommandContext ctx)
        {
            var targetPageObjects = command.TargetPageObjects;
            var keyShape = command.KeyShape;
            var size = command.Size;

            Func<IPositionShape, Rectangle, Rectangle> setFunction = null;

            // The combined case is tested first, since a value holding both flags would also pass
            // the single-flag checks below. A value with neither flag throws before any object is
            // touched.
            if (size.HasFlag(SizeFlag.Height) && size.HasFlag(SizeFlag.Width))
            {
                setFunction = GetWidthAndHeightSetRectangle;
            }
            else if (size.HasFlag(SizeFlag.Height))
            {
                setFunction = GetHeightSetRectangle;
            }
            else if (size.HasFlag(SizeFlag.Width))
            {
                setFunction = GetWidthSetRectangle;
            }
            else
            {
                throw new InvalidOperationException("Must have at least one size direction to set");
            }

            foreach (var item in targetPageObjects)
            {
                IBoundsDefinition boundsDefinition = item.Position as IBoundsDefinition;
                // Objects earlier in the array have already been resized when this throws.
                if (boundsDefinition == null)
                {
                    throw new InvalidOperationException("Cannot move a page object that has no position or size.");
                }
                var setRectangle = CustomPositionDefinition.Create(setFunction(keyShape, boundsDefinition.Bounds));
                ctx.Run(new SetPageObjectPositionProcess(item.Key, setRectangle));
            }
        }
    }
}
