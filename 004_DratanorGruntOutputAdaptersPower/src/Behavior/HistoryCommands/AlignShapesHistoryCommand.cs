using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    /// <summary>
    /// Immutable request to align slide shapes to a key shape; a null key shape is rejected when
    /// the command is built.
    /// </summary>
    public sealed class AlignShapesHistoryCommand
    {
        public AlignShapesHistoryCommand(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape, Alignment alignment)
        {
            TargetShapes = targetShapes;
            KeyShape = keyShape ?? throw new ArgumentNullException(nameof(keyShape));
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

        public ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> TargetShapes
        {
            get;
        }
    }

    /// <summary>
    /// Aligns shapes directly through their Top and Left properties, using float arithmetic on the
    /// key shape's double values.
    /// </summary>
    public sealed class AlignShapesHistoryCommandHandler : IHistoryCommandHandler<AlignShapesHistoryCommand>
    {
        /// <summary>
        /// Align the targetShapes bottom with the key shape bottom
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignBottom(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            // Key geometry is read once before the loop, so moving the shapes does not change the
            // target edge.
            float keyShapeBottom = (float)(keyShape.Top + keyShape.Height);

            foreach (IObject shape in targetShapes)
            {
                // This is a reference comparison; the key shape is skipped when it also appears
                // among the targets.
                if (shape != keyShape)
                {
                    // Example: a key bottom of 150 and a shape 20 high give a top of 130.
                    shape.Top = keyShapeBottom - shape.Height;
                }
            }
        }

        /// <summary>
        /// Align the targetShapes horizontal center with the key shape horizontal center
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignCenter(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            // Example: a key shape with left 10 and width 100 gives a centre of 60, so a shape 40
            // wide is moved to left 40.
            float keyShapeHorizontalCenter = (float)(keyShape.Left + keyShape.Width / 2d);

            foreach (IObject shape in targetShapes)
            {
                if (shape != keyShape)
                {
                    shape.Left = keyShapeHorizontalCenter - shape.Width / 2f;
                }
            }
        }

        /// <summary>
        /// Align the targetShapes left side with the key shape left side
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignLeft(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            var keyShapeLeft = (float)keyShape.Left;

            foreach (IObject shape in targetShapes)
            {
                if (shape != keyShape)
                {
                    shape.Left = keyShapeLeft;
                }
            }
        }

        /// <summary>
        /// Align the targetShapes vertical center with the key shape vertical center
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignMiddle(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            // Example: a key shape with top 0 and height 80 gives a centre of 40, so a shape 20
            // high is moved to top 30.
            var keyShapeVerticalCenter = (float)(keyShape.Top + keyShape.Height / 2d);

            foreach (IObject shape in targetShapes)
            {
                if (shape != keyShape)
                {
                    shape.Top = keyShapeVerticalCenter - shape.Height / 2f;
                }
            }
        }

        /// <summary>
        /// Align the targetShapes right side with the key shape right side
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignRight(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            // Example: a key shape with left 10 and width 100 gives a right edge of 110, so a
            // shape 30 wide is moved to left 80.
            var keyShapeRight = (float)(keyShape.Left + keyShape.Width);

            foreach (IObject shape in targetShapes)
            {
                if (shape != keyShape)
                {
                    shape.Left = keyShapeRight - shape.Width;
                }
            }
        }

        /// <summary>
        /// Align the targetShapes top side with the key shape top side
        /// </summary>
        /// <param name="targetShapes"></param>
        /// <param name="keyShape"></param>
        private void AlignTop(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> targetShapes, IPositionShape keyShape)
        {
            var keyShapeTop = (float)keyShape.Top;

            foreach (IObject shape in targetShapes)
            {
                if (shape != keyShape)
                {
                    shape.Top = keyShapeTop;
                }
            }
        }

        /// <summary>
        /// Executes the specified history command.
        /// </summary>
        /// <param name="command">The history command.</param>
        /// <param name="ctx">The history command context.</param>
        public void Execute(AlignShapesHistoryCommand command, IHistoryCommandContext ctx)
        {
            var keyShape = command.KeyShape;
            var targetShapes = command.TargetShapes;
            var alignment = command.Alignment;

            Action<ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject>, IPositionShape> alignProcess = null;
            // An Alignment value outside the six cases leaves alignProcess null, and the call
            // below then throws.
            switch (alignment)
            {
                case Alignment.Left:
                    alignProcess = AlignLeft;
                    break;
                case Alignment.Top:
                    alignProcess = AlignTop;
                    break;
                case Alignment.Right:
                    alignProcess = AlignRight;
                    break;
                case Alignment.Bottom:
                    alignProcess = AlignBottom;
                    break;
                case Alignment.Center:
                    alignProcess = AlignCenter;
                    break;
                case Alignment.Middle:
                    alignProcess = AlignMiddle;
                    break;
            }
            // A history step is opened before any shape moves so the changes can be undone
            // together.
            ctx.EnsureHistoryStep();
            alignProcess(targetShapes, keyShape);
        }
    }
}
