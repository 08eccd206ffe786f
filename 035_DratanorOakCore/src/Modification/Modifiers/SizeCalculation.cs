using System;
using System.ComponentModel;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    /// Works out the size of a gauge unit and wraps a gauge shape in an auto-scaling decorator with
    /// its size, alignment and margin.
    /// </summary>
    internal static class SizeCalculation
    {
        public const double AutomaticGraphicsSize = 12;
        public const double AutomaticMarkerSize = 2;
        private const double c_fontSizeAdjustment = 2;

        /// <summary>
        /// Indexed by the integer value of GraphicsKind, so this array needs one entry per kind, in
        /// enum order.
        /// </summary>
        private static readonly double[] s_relativeAdjustment = new[] { c_fontSizeAdjustment, 2.166666, c_fontSizeAdjustment + 0.5, c_fontSizeAdjustment, c_fontSizeAdjustment };

        public static double CalculateGraphicalUnitSize(GraphicsKind graphicsKind)
        {
            // An undefined kind would otherwise index past the array or read another kind's
            // factor, so it is rejected here.
            if (Enum.IsDefined(typeof(GraphicsKind), graphicsKind) == false)
            {
                throw new InvalidEnumArgumentException(nameof(graphicsKind), (int)graphicsKind, typeof(GraphicsKind));
            }
            return s_relativeAdjustment[(int)graphicsKind];
        }

        public static double CalculateGraphicalUnitSize(ModableDouble absoluteSize, double scale, GraphicsKind graphicsKind)
        {
            if (Enum.IsDefined(typeof(GraphicsKind), graphicsKind) == false)
            {
                throw new InvalidEnumArgumentException(nameof(graphicsKind), (int)graphicsKind, typeof(GraphicsKind));
            }
            // Automatic ignores the stored value and uses 12; for example, a factor of 2.5 at
            // scale 1 gives 12 × 2.5 × 1 = 30.
            var size = absoluteSize.State == ModableState.Automatic ? AutomaticGraphicsSize : absoluteSize.Value;
            return size * CalculateGraphicalUnitSize(graphicsKind) * scale;
        }

        public static Element CreateDecorator(
            Element shape,
            ModableLength width,
            ModableLength height,
            Thickness margin,
            double defaultWidth,
            double defaultHeight,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment)
        {
            double? adjustedWidth = null;
            double? adjustedHeigt = null;
            var adjustedHorizontalAlignment = horizontalAlignment;
            var adjustedVerticalAlignment = verticalAlignment;
            switch (width.State)
            {
                case ModableLengthState.Automatic:
                    adjustedWidth = defaultWidth;
                    break;

                case ModableLengthState.Absolute:
                    adjustedWidth = width.Length;
                    break;

                // Fill alignment leaves no width, so the decorator stretches to the space it is
                // given.
                case ModableLengthState.FitToSize:
                    // fit to size behaves the same as inherit in the case of the gauges
                    adjustedHorizontalAlignment = HorizontalAlignment.Stretch;
                    break;

                case ModableLengthState.FitToContent:
                    // fit to content behaves the same as inherit in the case of the gauges
                    // It is undefined if it should remove a set width but I choose that we don't have to,
                    // Its hard to let you understand why you can't change size then
                    break;

                case ModableLengthState.Relative:
                    // relative is supported so leave it alone
                    break;
            }

            switch (height.State)
            {
                case ModableLengthState.Automatic:
                    adjustedHeigt = defaultHeight;
                    break;

                case ModableLengthState.Absolute:
                    adjustedHeigt = height.Length;
                    break;

                case ModableLengthState.FitToSize:
                    // fit to size behaves the same as inherit in the case of the gauges
                    adjustedVerticalAlignment = VerticalAlignment.Stretch;
                    break;

                case ModableLengthState.FitToContent:
                    // fit to content behaves the same as inherit in the case of the gauges
                    // It is undefined if it should remove a set width but I choose that we don't have to,
                    // Its hard to let you understand why you can't change size then
                    break;

                case ModableLengthState.Relative:
                    // relative is supported so leave it alone
                    break;
            }

            // Auto-scaling is turned on when either dimension is Automatic, even if the other one
            // has a fixed length.
            var scaleMode = width.State == ModableLengthState.Automatic || height.State == ModableLengthState.Automatic;
            var result = AutoScaleDecorator
                .Create()
                .WithAutoScaleMode(scaleMode)
                .WithAlignment(adjustedHorizontalAlignment, adjustedVerticalAlignment)
                .WithChild(shape);
            // Only the dimensions that were resolved get set; FitToSize, FitToContent and Relative
            // leave their side unset.
            if (adjustedWidth.HasValue && adjustedHeigt.HasValue)
            {
                result = result.WithSize(adjustedWidth.Value, adjustedHeigt.Value);
            }
            else if (adjustedWidth.HasValue)
            {
                result = result.WithWidth(adjustedWidth.Value);
            }
            else if (adjustedHeigt.HasValue)
            {
                result = result.WithHeight(adjustedHeigt.Value);
            }

            // This tests the bits of the combined states, so it expects ModableLengthState to be a
            // flags value; relative sizes are passed on whole for the decorator to resolve.
            if ((width.State | height.State).HasFlag(ModableLengthState.Relative))
            {
                result = result.WithSizes(width, height);
            }

            // The margin is applied outside the size, so it adds to the space the gauge takes
            // instead of shrinking the shape.
            return result.WithMargin(margin);
        }

        /// <summary>
        /// Gives a square default, with the same unit size used for both width and height.
        /// </summary>
        public static Element CreateDecorator(
            Element shape,
            ModableLength width,
            ModableLength height,
            Thickness margin,
            double unitSize,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment) => CreateDecorator(shape, width, height, margin, unitSize, unitSize, horizontalAlignment, verticalAlignment);
    }
}
