/*
 * Aligns page objects to one edge or centre line of a key shape by recording a position change for
 * each of them. The command class only carries the targets, key shape and alignment. The handler
 * picks one of six rectangle functions from the alignment and applies it to each object's current
 * bounds. It then runs a SetPageObjectPositionProcess through the history context with a custom
 * position built from the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Process;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Holds the inputs for the handler below exactly as given; none of them is checked here.
    /// </summary>
    public class AlignGruntObjectsHistoryCommand
    {
        public AlignGruntObjectsHistoryCommand(ImmutableArray<IPageObject> targetPageObjects, IPositionShape keyShape, Alignment alignment)
        {
            TargetPageObjects = targetPageObjects;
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

        public ImmutableArray<IPageObject> TargetPageObjects
        {
            get;
        }
    }

    public class AlignGruntObjectsHistoryCommandHandler : IHistoryCommandHandler<AlignGruntObjectsHistoryCommand>
    {
        /// <summary>
        /// Executes the specified history command.
        /// </summary>
        /// <param name="command">The history command.</param>
        /// <param name="ctx">The history command context.</param>
        public void Execute(AlignGruntObjectsHistoryCommand command, IHistoryCommandContext ctx)
        {

            ImmutableArray<IPageObject> gruntObjects = command.TargetPageObjects;
            IPositionShape keyShape = command.KeyShape;
            Alignment alignment = command.Alignment;

            // A page object listed twice in the target array makes Dictionary.Add throw here,
            // before any object is moved.
            var initialGruntObjectPositions = new Dictionary<IPageObject, Oak.Core.DocumentModel.Templating.IPositionDefinition>();
            foreach (IPageObject page in gruntObjects)
            {
                Oak.Core.DocumentModel.Templating.IPositionDefinition position = page.Position;
                initialGruntObjectPositions.Add(page, position);
            }

            // Only these six Alignment values assign the delegate; any other value leaves it null.
            Func<IPositionShape, Rectangle, Rectangle> getRectangleAlignedToKeyShape = null;
            switch (alignment)
            {
                case Alignment.Left:
                    getRectangleAlignedToKeyShape = GetRectangleLeft;
                    break;
                case Alignment.Top:
                    getRectangleAlignedToKeyShape = GetRectangleTop;
                    break;
                case Alignment.Right:
                    getRectangleAlignedToKeyShape = GetRectangleRight;
                    break;
                case Alignment.Bottom:
                    getRectangleAlignedToKeyShape = GetRectangleBottom;
                    break;
                case Alignment.Middle:
                    getRectangleAlignedToKeyShape = GetRectangleMiddle;
                    break;
                case Alignment.Center:
                    getRectangleAlignedToKeyShape = GetRectangleCenter;
                    break;
            }

            // Objects are moved one at a time, so if a later object has no bounds the exception
            // below is raised after earlier objects have already had their process run.
            foreach (IPageObject pageObject in gruntObjects)
            {
                var positionDefinition = pageObject.Position as IBoundsDefinition;
                if (positionDefinition == null)
                {
                    throw new InvalidOperationException("Cannot move a page object that has no position or size.");
                }

                // The chosen function changes only the left or top; the width and height of the
                // current bounds are passed through unchanged.
                var newPosition = CustomPositionDefinition.Create(getRectangleAlignedToKeyShape(keyShape, positionDefinition.Bounds));
                ctx.Run(new SetPageObjectPositionProcess(pageObject.Key, newPosition));
            }
        }

        /// <summary>
        /// Places the rectangle so its bottom edge meets the key shape's bottom: with key Top 100
        /// and Height 50 and a current height of 20, the new top is 130.
        /// </summary>
        public Rectangle GetRectangleBottom(IPositionShape keyShape, Rectangle currentBounds)
        {
            var bottom = keyShape.Top + keyShape.Height - currentBounds.Height;
            return new Rectangle(currentBounds.Left, bottom, currentBounds.Width, currentBounds.Height);
        }

        /// <summary>
        /// Centres horizontally on the key shape and keeps the current top: key Left 10, Width 100
        /// and current width 40 give a left of 10 + 50 - 20 = 40.
        /// </summary>
        public Rectangle GetRectangleCenter(IPositionShape keyShape, Rectangle currentBounds)
        {
            return new Rectangle(keyShape.Left + keyShape.Width / 2d - currentBounds.Width/2d, currentBounds.Top, currentBounds.Width, currentBounds.Height);
        }

        /// <summary>
        /// Copies the key shape's left edge and keeps the current top.
        /// </summary>
        public Rectangle GetRectangleLeft(IPositionShape keyShape, Rectangle currentBounds)
        {
            return new Rectangle(keyShape.Left, currentBounds.Top, currentBounds.Width, currentBounds.Height);
        }

        /// <summary>
        /// Centres vertically on the key shape, the vertical counterpart of GetRectangleCenter, and
        /// keeps the current left.
        /// </summary>
        public Rectangle GetRectangleMiddle(IPositionShape keyShape, Rectangle currentBounds)
        {
            var middle = keyShape.Top + keyShape.Height / 2d - currentBounds.Height / 2d;
            return new Rectangle(currentBounds.Left, middle, currentBounds.Width, currentBounds.Height);
        }

        /// <summary>
        /// Right edges meet: key Left 10, Width 100 and current width 30 give a left of 80.
        /// </summary>
        public Rectangle GetRectangleRight(IPositionShape keyShape, Rectangle currentBounds)
        {
            return new Rectangle(keyShape.Left + keyShape.Width - currentBounds.Width, currentBounds.Top, currentBounds.Width, currentBounds.Height);
        }

        /// <summary>
        /// Copies the key shape's top and keeps the current left.
        /// </summary>
        public Rectangle GetRectangleTop(IPositionShape keyShape, Rectangle currentBounds)
        {
            return new Rectangle(currentBounds.Left, keyShape.Top, currentBounds.Width, currentBounds.Height);
        }
    }
}
