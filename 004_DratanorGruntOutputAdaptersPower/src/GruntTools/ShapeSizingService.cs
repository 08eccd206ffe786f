/*
 * Resizes a set of shape bounds to the width, the height or both of a target rectangle, keeping
 * each shape's X and Y. Resize picks a path from the size flag. The width-only and height-only
 * paths also scale the other dimension when the item is a native object with its aspect ratio
 * locked. The combined path copies both target dimensions and ignores that lock. Every path
 * returns new bounds in input order.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class ShapeSizingService
    {
        /// <summary>
        /// Scales the height by the same factor as the width. Example: bounds of 200 by 100 with a
        /// target width of 100 give a ratio of 0.5 and a height of 50.
        /// </summary>
        private static Rectangle HeightToRatio(IBoundsRepresentation item, Rectangle source, Rectangle target)
        {
            var ratio = target.Width / item.Bounds.Width;
            var newWidth = item.Bounds.Height * ratio;
            source = source.WithHeight(newWidth);
            return source;
        }

        private ImmutableArray<IBoundsRepresentation> ResizeAll(ImmutableArray<IBoundsRepresentation> input, Rectangle target)
        {
            var builder = ImmutableArray.CreateBuilder<IBoundsRepresentation>(input.Length);
            foreach (var item in input)
            {
                // Both target dimensions are applied as they are, so locked aspect ratios are not
                // kept on this path.
                var width = new Rectangle(item.Bounds.X, item.Bounds.Y, target.Width, target.Height);
                var result = item.WithBounds(width);
                builder.Add(result);
            }
            // MoveToImmutable needs the count to equal the capacity; one item is added per input,
            // so they match.
            return builder.MoveToImmutable();
        }

        private ImmutableArray<IBoundsRepresentation> ResizeHeight(ImmutableArray<IBoundsRepresentation> input, Rectangle target)
        {
            var builder = ImmutableArray.CreateBuilder<IBoundsRepresentation>(input.Length);
            foreach (var item in input)
            {
                var height = item.Bounds.WithHeight(target.Height);
                // Only items backed by an ObjectBase carry a lock flag; all other items get the
                // target height alone.
                if (item is NativeBoundsRepresentation nbr)
                {
                    if (nbr.Object is ObjectBase o)
                    {
                        if (o.LockAspectRatio)
                        {
                            height = WidthToRatio(item, height, target);
                        }
                    }
                }

                var result = item.WithBounds(height);
                builder.Add(result);
            }
            return builder.MoveToImmutable();
        }

        private ImmutableArray<IBoundsRepresentation> ResizeWidth(ImmutableArray<IBoundsRepresentation> input, Rectangle target)
        {
            var builder = ImmutableArray.CreateBuilder<IBoundsRepresentation>(input.Length);
            foreach (var item in input)
            {
                var width = item.Bounds.WithWidth(target.Width);
                if (item is NativeBoundsRepresentation nbr)
                {
                    if (nbr.Object is ObjectBase o)
                    {
                        if (o.LockAspectRatio)
                        {
                            width = HeightToRatio(item, width, target);
                        }
                    }
                }

                var result = item.WithBounds(width);
                builder.Add(result);
            }
            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Mirror of HeightToRatio. Example: bounds of 200 by 100 with a target height of 50 give a
        /// ratio of 0.5 and a width of 100.
        /// </summary>
        private static Rectangle WidthToRatio(IBoundsRepresentation item, Rectangle source, Rectangle target)
        {
            var ratio = target.Height / item.Bounds.Height;
            var newWidth = item.Bounds.Width * ratio;
            source = source.WithWidth(newWidth);
            return source;
        }

        public ImmutableArray<IBoundsRepresentation> Resize(ImmutableArray<IBoundsRepresentation> input, Rectangle bounds, SizeFlag sizeFlag)
        {
            // Empty input is returned unchanged before the flag is checked, so even an unsupported
            // flag does not throw.
            if (input.IsEmpty)
            {
                return input;
            }

            switch (sizeFlag)
            {
                case SizeFlag.Width:
                    return ResizeWidth(input, bounds);
                case SizeFlag.Height:
                    return ResizeHeight(input, bounds);
                case SizeFlag.Width | SizeFlag.Height:
                    return ResizeAll(input, bounds);
                // Every other flag value ends here and throws.
                default:
                    var message = $"Invalid size flag combination: [{sizeFlag}]";
                    throw new NotSupportedException(message);
            }
        }
    }
}
