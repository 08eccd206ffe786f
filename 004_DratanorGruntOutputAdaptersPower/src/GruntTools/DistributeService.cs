/*
 * Moves a set of bounding rectangles so that they are evenly spaced along one axis. Distribute is
 * the entry point: it returns empty input, and too-small ByTargets selections, unchanged, then
 * routes by orientation. The per-axis method either uses the caller's constraints directly or, in
 * snapping mode, scans the selection for its outer edges and replaces the constraints with that
 * range and a zero margin. The core routines sort items by centre, sum their sizes, split the
 * leftover space equally between neighbours and lay the items out from the start edge. Results are
 * the items returned by WithBounds, in sorted order rather than input order.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Method to distribute a collection of boundary representations.
    /// </summary>
    public sealed class DistributeService
    {
        /// <summary>
        /// Calc horizontal bounds
        /// </summary>
        private static (double left, double right, ImmutableArray<IBoundsRepresentation>) CalculatBoundsHorizontal(ImmutableArray<IBoundsRepresentation> input)
        {
            // Index 0 seeds both sets and both running extremes, so input must hold at least one
            // item. The loop therefore starts at 1.
            var left = ImmutableHashSet<int>.Empty.Add(0);
            var right = ImmutableHashSet<int>.Empty.Add(0);
            var minLeft = input[0].Bounds.Left;
            var maxRight = input[0].Bounds.Right;

            for (var i = 1; i < input.Length; i++)
            {
                // A left edge within 0.1 of the current minimum, as IsWithinUnitsFrom judges it,
                // joins the set without moving the minimum. A clearly smaller edge becomes the new
                // minimum and restarts the set with just this index.
                if (input[i].Bounds.Left.IsWithinUnitsFrom(minLeft, 0.1))
                {
                    left = left.Add(i);
                }
                else if (input[i].Bounds.Left < minLeft)
                {
                    minLeft = input[i].Bounds.Left;
                    left = ImmutableHashSet.Create(i);
                }

                // The same rule applies on the right, except that the tracked extreme is the
                // largest Right.
                if (input[i].Bounds.Right.IsWithinUnitsFrom(maxRight, 0.1))
                {
                    right = right.Add(i);
                }
                else if (input[i].Bounds.Right > maxRight)
                {
                    maxRight = input[i].Bounds.Right;
                    right = ImmutableHashSet.Create(i);
                }
            }

            // Only items that touch both the outermost left and the outermost right count as
            // spanning. For example, lefts 10, 10.05, 50 and rights 100, 60, 100.05 give left
            // {0,1} and right {0,2}, so only item 0 spans.
            var spanningIndices = left.Intersect(right);

            var spanningItems = ImmutableArray.ToImmutableArray(spanningIndices.Select(i => input[i]));

            return (minLeft, maxRight, spanningItems);
        }

        /// <summary>
        /// Calc vertical bounds
        /// </summary>
        private static (double top, double bottom, ImmutableArray<IBoundsRepresentation>) CalculatBoundsVertical(ImmutableArray<IBoundsRepresentation> input)
        {
            // Mirrors the horizontal scan, with Top as the minimum edge and Bottom as the maximum
            // edge.
            var top = ImmutableHashSet<int>.Empty.Add(0);
            var bottom = ImmutableHashSet<int>.Empty.Add(0);
            var minTop = input[0].Bounds.Top;
            var maxBottom = input[0].Bounds.Bottom;

            for (var i = 1; i < input.Length; i++)
            {
                if (input[i].Bounds.Top.IsWithinUnitsFrom(minTop, 0.1))
                {
                    top = top.Add(i);
                }
                else if (input[i].Bounds.Top < minTop)
                {
                    minTop = input[i].Bounds.Top;
                    top = ImmutableHashSet.Create(i);
                }

                if (input[i].Bounds.Bottom.IsWithinUnitsFrom(maxBottom, 0.1))
                {
                    bottom = bottom.Add(i);
                }
                else if (input[i].Bounds.Bottom > maxBottom)
                {
                    maxBottom = input[i].Bounds.Bottom;
                    bottom = ImmutableHashSet.Create(i);
                }
            }

            var spanningIndices = top.Intersect(bottom);

            var spanningItems = ImmutableArray.ToImmutableArray(spanningIndices.Select(i => input[i]));

            return (minTop, maxBottom, spanningItems);
        }

        private static ImmutableArray<IBoundsRepresentation> DistributeHorizontal(ImmutableArray<IBoundsRepresentation> input, DistributeConstraints constraints)
        {
            // With zero or one item there is no gap to share, and intermargins below would be
            // zero.
            if (input.Length <= 1)
            {
                return input;
            }

            // Sorting by centre X keeps the left-to-right visual order, and items with equal
            // centres are ordered by Y.
            var sorted = input
                .OrderBy(i => i.Bounds.X + i.Bounds.Width / 2)
                .ThenBy(i => i.Bounds.Y)
                .ToArray();

            var workArea = constraints.WorkArea;
            var totalSize = input.Sum(i => i.Bounds.Width);

            var totalMargin = workArea - totalSize;

            var intermargins = input.Length - 1;

            // Worked example: widths 10, 20 and 30 with a WorkArea of 100 give a totalMargin of
            // 40, split into two gaps of 20. If the items together are wider than WorkArea,
            // unitMargin is negative and neighbours overlap.
            var unitMargin = totalMargin / intermargins;

            var output = ImmutableArray.CreateBuilder<IBoundsRepresentation>(input.Length);

            // Continuing the example with Start 0 and Margin 5, the items land at x 5, 35 and 75,
            // and the last one ends at 105.
            var from = constraints.Start + constraints.Margin;

            for (var i = 0; i < sorted.Length; i++)
            {
                // Rect at current position.
                var rect = sorted[i].Bounds.WithX(from);

                // Add as is.
                output.Add(sorted[i].WithBounds(rect));

                // Each step advances by the placed item's own width plus the shared gap, which
                // keeps every gap equal.
                from += rect.Width + unitMargin;
            }

            return output.ToImmutable();
        }

        private static ImmutableArray<IBoundsRepresentation> DistributeVertical(ImmutableArray<IBoundsRepresentation> input, DistributeConstraints constraints)
        {
            if (input.Length <= 1)
            {
                return input;
            }

            // Same layout along Y: items are sorted by centre Y, and ties fall back to X.
            var sorted = input
                .OrderBy(i => i.Bounds.Y + i.Bounds.Height / 2)
                .ThenBy(i => i.Bounds.X)
                .ToArray();

            var workArea = constraints.WorkArea;
            var totalSize = input.Sum(i => i.Bounds.Height);

            var totalMargin = workArea - totalSize;

            var intermargins = input.Length - 1;

            var unitMargin = totalMargin / intermargins;

            var output = ImmutableArray.CreateBuilder<IBoundsRepresentation>(input.Length);

            var from = constraints.Start + constraints.Margin;

            for (var i = 0; i < sorted.Length; i++)
            {
                // Rect at current position.
                var rect = sorted[i].Bounds.WithY(from);

                // Add as is.
                output.Add(sorted[i].WithBounds(rect));

                // Each step advances by the item's height plus the shared gap, mirroring the
                // horizontal loop.
                from += rect.Height + unitMargin;
            }

            return output.ToImmutable();
        }

        /// <summary>
        /// By targets (the snapping mode) the range becomes the outermost top and bottom of the selection, so the
        /// outer items stay where they are and only the inner ones move.
        /// </summary>
        private static ImmutableArray<IBoundsRepresentation> DistributeVertical(ImmutableArray<IBoundsRepresentation> input, DistributeConstraints constraints, DistributeMode mode)
        {
            // Any mode other than RespectConstraints takes the snapping path below.
            if (mode == DistributeMode.RespectConstraints)
            {
                return DistributeVertical(input, constraints);
            }

            // Exclude items spanning both start and end.
            var (start, end, spanningItems) = CalculatBoundsVertical(input);

            // Adjust constraints to snap instead of calculating margin.
            constraints = new DistributeConstraints(start, end, 0);

            // Spanning items are taken out before distributing and appended unchanged afterwards,
            // so they keep their bounds and come last in the result. The range still comes from
            // all items, spanning ones included. If removal leaves one item, the inner guard
            // returns it as it is.
            return spanningItems.IsEmpty
                ? DistributeVertical(input, constraints)
                : DistributeVertical(input.RemoveAll(spanningItems.Contains), constraints).AddRange(spanningItems);
        }

        /// <summary>
        /// Public and without the length guard that Distribute applies. In snapping mode, input
        /// must therefore be non-empty, because the bounds scan reads input[0].
        /// </summary>
        public ImmutableArray<IBoundsRepresentation> DistributeHorizontal(ImmutableArray<IBoundsRepresentation> input, DistributeConstraints constraints, DistributeMode mode)
        {
            if (mode == DistributeMode.RespectConstraints)
            {
                return DistributeHorizontal(input, constraints);
            }

            // Exclude items spanning both start and end.
            var (start, end, spanningItems) = CalculatBoundsHorizontal(input);

            // Adjust constraints to snap instead of calculating margin.
            constraints = new DistributeConstraints(start, end, 0);

            return spanningItems.IsEmpty
                ? DistributeHorizontal(input, constraints)
                : DistributeHorizontal(input.RemoveAll(spanningItems.Contains), constraints).AddRange(spanningItems);
        }

        public ImmutableArray<IBoundsRepresentation> Distribute(ImmutableArray<IBoundsRepresentation> input, Orientation orientation, DistributeConstraints constraints, DistributeMode mode)
        {
            // Distributing by targets needs at least three items, because with two the outer items are all there is
            // and nothing is left to move. An empty selection is returned as it is.
            if (input.Length == 0 ||
                (mode == DistributeMode.ByTargets && input.Length < 3))
            {
                return input;
            }

            switch (orientation)
            {
                case Orientation.Vertical: return DistributeVertical(input, constraints, mode);
                case Orientation.Horizontal: return DistributeHorizontal(input, constraints, mode);
            }

            // Reached only for orientation values other than Vertical and Horizontal.
            throw new NotSupportedException($"Unsupported orientation: [{orientation}]");
        }
    }
}
