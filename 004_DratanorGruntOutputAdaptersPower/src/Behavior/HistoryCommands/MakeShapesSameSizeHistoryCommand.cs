/*
 * Resizes drawing shapes in place to the key shape's width, height or both, as selected by a
 * SizeFlag. The handler reads the key dimensions once and picks one of three setter methods from
 * the flag. It then calls EnsureHistoryStep on the context and runs the setter over the targets,
 * skipping the key shape itself.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public sealed class MakeShapesSameSizeHistoryCommand
    {
        /// <summary>
        /// A null key shape is rejected here; the target array and the flag are stored as given.
        /// </summary>
        public MakeShapesSameSizeHistoryCommand(
            ImmutableArray<IObject> targetShapes, IPositionShape keyShape, SizeFlag size)
        {
            TargetShapes = targetShapes;
            KeyShape = keyShape ?? throw new ArgumentNullException(nameof(keyShape));
            Size = size;
        }

        public IPositionShape KeyShape { get; }

        public SizeFlag Size { get; }

        public ImmutableArray<IObject> TargetShapes { get; }


    }

    public sealed class MakeShapesSameSizeHistoryCommandHandler
        : IHistoryCommandHandler<MakeShapesSameSizeHistoryCommand>
    {
        /// <summary>
        /// All three setters take both dimensions so that they fit one Action signature. The
        /// comparison with the key shape is by reference, so the key keeps its size if it is in the
        /// list.
        /// </summary>
        private void SetHeightAndWidth(
            ImmutableArray<IObject> targetShapes,
            IPositionShape keyShape, double width, double height)
        {
            foreach (var item in targetShapes)
            {
                if (item != keyShape)
                {
                    item.Height = (float)height;
                    item.Width = (float)width;
                }
            }
        }
        private void SetHeight(
           ImmutableArray<IObject> targetShapes,
           IPositionShape keyShape, double width, double height)
        {
            foreach (var item in targetShapes)
            {
                if (item != keyShape)
                {
                    item.Height = (float)height;
                }
            }
        }
        private void SetWidth(
           ImmutableArray<IObject> targetShapes,
           IPositionShape keyShape, double width, double height)
        {
            foreach (var item in targetShapes)
            {
                if (item != keyShape)
                {
                    item.Width = (float)width;
                }
            }
        }

        public void Execute(MakeShapesSameSizeHistoryCommand command, IHistoryCommandContext ctx)
        {
            var keyShape = command.KeyShape;
            var targetShapes = command.TargetShapes;
            var size = command.Size;
            // These are read before any setter runs, so the values stay fixed while the shapes are
            // resized. They are passed as double and cast to float when assigned.
            var width = keyShape.Width;
            var height = keyShape.Height;

            Action<ImmutableArray<IObject>, IPositionShape, double, double> setFunction = null;

            // Both flags must be checked first, since a combined value also satisfies each single
            // check. A value with neither flag throws before the history step is requested.
            if (size.HasFlag(SizeFlag.Height) && size.HasFlag(SizeFlag.Width))
            {
                setFunction = SetHeightAndWidth;
            }
            else if (size.HasFlag(SizeFlag.Height))
            {
                setFunction = SetHeight;
            }
            else if (size.HasFlag(SizeFlag.Width))
            {
                setFunction = SetWidth;
            }
            else
            {
                throw new InvalidOperationException("Must have at least one size direction to set");
            }

            ctx.EnsureHistoryStep();
            setFunction(targetShapes, keyShape, width, height);
        }
    }
}
