/*
 * Spreads a multi-shape selection evenly along the horizontal axis. The first and last shapes, in
 * selection order, move to the leftmost left edge and the rightmost right edge. The inner shapes
 * then get equal gaps between them. Selections of any other kind are ignored.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using System.Linq;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;

    internal class SortShapesLeftToRightCommandHandler : ICommandHandler<SortShapesLeftToRightCommand>
    {
        public void Execute(SortShapesLeftToRightCommand command)
        {
            var shape = command.DocumentWindow.Selection as IMultipleShapesSelection;

            if (shape != null)
            {
                this.Sort(shape.Shapes);
            }
        }

        /// <summary>
        /// Array order is kept, not the order on screen, and at least one shape is needed because
        /// the first and last elements are indexed. Example: lefts 0, 50 and 200 with widths 20, 30
        /// and 40 give min 0, max 240 and inner total 30. Available space is 200-20-30=150, so the
        /// gap is 150/2=75 and the middle shape moves to 0+75+20=95.
        /// </summary>
        internal void Sort(System.Collections.Immutable.ImmutableArray<IObject> shapes)
        {
            float min = float.MaxValue;
            float max = float.MinValue;
            float total = 0;

            for (int c = 0; c < shapes.Length; c++)
            {
                if (shapes[c].Left < min)
                {
                    min = shapes[c].Left;
                }

                var possibleMax = shapes[c].Left + shapes[c].Width;

                if (possibleMax > max)
                {
                    max = possibleMax;
                }

                if (c > 0 && c < shapes.Length - 1)
                {
                    total += shapes[c].Width;
                }
            }

            var last = shapes.Length - 1;

            shapes[0].Left = min;
            shapes[last].Left = max - shapes[last].Width;

            var end = shapes[0].Left + shapes[0].Width;
            var available = shapes[last].Left - end - total;

            var gap = available / (shapes.Count() - 1);
            var start = min;

            for (var c = 1; c < shapes.Length - 1; c++)
            {
                shapes[c].Left = (start = start + (gap + shapes[c - 1].Width));
            }
        }

    }
}
