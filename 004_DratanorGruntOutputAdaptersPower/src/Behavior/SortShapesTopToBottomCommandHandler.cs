/*
 * Mirrors the left-to-right handler using Top and Height. The first and last shapes, in selection
 * order, are pinned to the topmost top and the lowest bottom. The inner shapes get equal vertical
 * gaps.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using System.Linq;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;

    internal class SortShapesTopToBottomCommandHandler : ICommandHandler<SortShapesTopToBottomCommand>
    {
        public void Execute(SortShapesTopToBottomCommand command)
        {
            IMultipleShapesSelection shape = command.DocumentWindow.Selection as IMultipleShapesSelection;

            if (shape != null)
            {
                this.Sort(shape.Shapes);
            }
        }

        internal void Sort(System.Collections.Immutable.ImmutableArray<IObject> shapes)
        {
            float min = float.MaxValue;
            float max = float.MinValue;
            float total = 0;

            for (int c = 0; c < shapes.Length; c++)
            {
                if (shapes[c].Top < min)
                {
                    min = shapes[c].Top;
                }

                var possibleMax = shapes[c].Top + shapes[c].Height;

                if (possibleMax > max)
                {
                    max = possibleMax;
                }

                if (c > 0 && c < shapes.Length - 1)
                {
                    total += shapes[c].Height;
                }
            }

            var last = shapes.Length - 1;

            shapes[0].Top = min;
            shapes[last].Top = max - shapes[last].Height;

            var end = shapes[0].Top + shapes[0].Height;
            var available = shapes[last].Top - end - total;

            // Between n shapes there are n-1 gaps. Example: tops 0, 40 and 100 with heights 10, 20
            // and 30 give max 130, so the last top stays 100. Available space is 100-10-20=70, the
            // gap is 35, and the middle shape's top becomes 0+35+10=45.
            var gap = available / (shapes.Count() - 1);
            var start = min;

            for (var c = 1; c < shapes.Length - 1; c++)
            {
                // start holds the previous shape's new top, so each shape sits one gap below the
                // bottom of the one before it.
                shapes[c].Top = (start = start + (gap + shapes [c-1].Height));
            }
        }
    }
}
