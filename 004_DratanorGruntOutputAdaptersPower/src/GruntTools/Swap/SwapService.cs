using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;
using System;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools.Swap
{
    /// <summary>
    /// The SwapService class provides the logic for managing swap operation
    /// </summary>
    public sealed class SwapService
    {
        /// <summary>
        /// This method produces two new bounds representations resulting from a swap of the provided bounds representations.
        /// The swap is anchored on the center of both objects.
        /// </summary>
        public ImmutableArray<IBoundsRepresentation> SwapCenter(IBoundsRepresentation first, IBoundsRepresentation second)
        {
            if (first == null) { throw new ArgumentNullException(nameof(first)); }
            if (second == null) { throw new ArgumentNullException(nameof(second)); }
                        
            // Both centres are read before either object is replaced, because first is reassigned
            // below.
            var centerXOfFirst = first.Bounds.CenterX;
            var centerYOfFirst = first.Bounds.CenterY;
            var centerXOfSecond = second.Bounds.CenterX;
            var centerYOfSecond = second.Bounds.CenterY;

            // Each object keeps its own size and is centred on the other's old centre. For
            // example, a 100x50 box centred at (100,100) and a 20x20 box centred at (300,200) end
            // with the first at left 250, top 175.
            first = first.WithBounds(
                new Rectangle(
                    centerXOfSecond - first.Bounds.Width / 2d,
                    centerYOfSecond - first.Bounds.Height / 2d,
                    first.Bounds.Width,
                    first.Bounds.Height));
            second = second.WithBounds(
                new Rectangle(
                    centerXOfFirst - second.Bounds.Width / 2d,
                    centerYOfFirst - second.Bounds.Height / 2d,
                    second.Bounds.Width,
                    second.Bounds.Height));

            return ImmutableArray.Create(first, second);
        }
    }
}
