/*
 * Lines up a set of shape bounds edge to edge along one axis while one chosen key shape stays
 * where it is. Stack checks the key index and picks an orientation. The private helpers sort the
 * shapes along that axis and find the key in the sorted order. They then pack the earlier shapes
 * backwards from the key's near edge and the later shapes forwards from its far edge. Only the
 * coordinate on the stacking axis changes; sizes and the other coordinate are kept.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class KeyShapeStacking
    {
        /// <summary>
        /// This compares by reference, so the key must be the very same instance found in targets;
        /// a key that is absent throws.
        /// </summary>
        private int FindKeyShapeIndex(IBoundsRepresentation keyShape, ImmutableArray<IBoundsRepresentation> targets)
        {
            for (var i = 0; i < targets.Length; i++)
            {
                if (keyShape == targets[i])
                {
                    return i;
                }
            }

            throw new InvalidOperationException("Key shape must always be part of the targets!");
        }

        private ImmutableArray<IBoundsRepresentation> StackHorizontal(IBoundsRepresentation keyShape, ImmutableArray<IBoundsRepresentation> targets)
        {
            // The sort decides which shapes go before the key and which go after it; ties on Left
            // are broken by Top.
            var sorted = targets.OrderBy(x => x.Bounds.Left).ThenBy(x => x.Bounds.Top).ToImmutableArray();
            var keyShapeIndex = FindKeyShapeIndex(keyShape, sorted);

            var builder = ImmutableArray.CreateBuilder<IBoundsRepresentation>(targets.Length);
            var x = keyShape.Bounds.Left;
            // This walks outward from the key and subtracts each width before placing the shape.
            // Example: with the key at Left 100 and preceding widths of 30 then 20, the shapes
            // land at Left 70, then 50.
            for (var i = keyShapeIndex - 1; i >= 0; i--)
            {
                var currentBounds = sorted[i].Bounds;
                x -= currentBounds.Width;

                var moved = sorted[i].WithBounds(new Library.Geometry.Rectangle(x, currentBounds.Top, currentBounds.Width, currentBounds.Height));
                builder.Add(moved);
            }

            // The key shape is added unchanged. The result order is the preceding shapes
            // nearest-first, then the key, then the rest; it is not the input order.
            builder.Add(sorted[keyShapeIndex]);

            // Example: a key at Left 100 with Width 50 starts the cursor at 150, so a following
            // shape of width 40 lands at 150 and moves the cursor to 190.
            x = keyShape.Bounds.Left + keyShape.Bounds.Width;
            for (var i = keyShapeIndex + 1; i < sorted.Length; i++)
            {
                var currentBounds = sorted[i].Bounds;
                var moved = sorted[i].WithBounds(new Library.Geometry.Rectangle(x, currentBounds.Top, currentBounds.Width, currentBounds.Height));
                x += currentBounds.Width;
                builder.Add(moved);
            }

            var result = builder.ToImmutable();
            return result;
        }

        private ImmutableArray<IBoundsRepresentation> StackVertical(IBoundsRepresentation keyShape, ImmutableArray<IBoundsRepresentation> targets)
        {
            // This uses the same scheme as StackHorizontal, with Top and Height in place of Left
            // and Width.
            var sorted = targets.OrderBy(x => x.Bounds.Top).ThenBy(x => x.Bounds.Left).ToImmutableArray();
            var keyShapeIndex = FindKeyShapeIndex(keyShape, sorted);

            var builder = ImmutableArray.CreateBuilder<IBoundsRepresentation>(targets.Length);
            var y = keyShape.Bounds.Top;
            for (var i = keyShapeIndex - 1; i >= 0; i--)
            {
                var currentBounds = sorted[i].Bounds;
                y -= currentBounds.Height;

                var moved = sorted[i].WithBounds(new Library.Geometry.Rectangle(currentBounds.Left, y, currentBounds.Width, currentBounds.Height));
                builder.Add(moved);
            }

            builder.Add(sorted[keyShapeIndex]);

            y = keyShape.Bounds.Top + keyShape.Bounds.Height;
            for (var i = keyShapeIndex + 1; i < sorted.Length; i++)
            {
                var currentBounds = sorted[i].Bounds;
                var moved = sorted[i].WithBounds(new Library.Geometry.Rectangle(currentBounds.Left, y, currentBounds.Width, currentBounds.Height));
                y += currentBounds.Height;
                builder.Add(moved);
            }

            var result = builder.ToImmutable();
            return result;
        }

        public ImmutableArray<IBoundsRepresentation> Stack(ImmutableArray<IBoundsRepresentation> targets, int keyShapeIndex, Orientation orientation)
        {
            // An empty array fails this check for any index and throws here.
            if (keyShapeIndex < 0 || keyShapeIndex >= targets.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(keyShapeIndex));
            }

            if (targets.Length == 0)
            {
                return ImmutableArray<IBoundsRepresentation>.Empty;
            }

            // A single shape is the key itself, so nothing moves.
            if (targets.Length == 1)
            {
                return targets;
            }

            var keyShape = targets[keyShapeIndex];

            switch (orientation)
            {
                case Orientation.Vertical:
                    {
                        var result = StackVertical(keyShape, targets);
                        return result;
                    }
                case Orientation.Horizontal:
                    {
                        var result = StackHorizontal(keyShape, targets);
                        return result;
                    }
                default:
                    throw new InvalidOperationException("Unknown orientation");
            }
        }
    }
}
