/*
 * Text laid out in blocks inside a rotatable rectangle. GetDrawBounds narrows the rectangle to the
 * span along the lines that the blocks actually cover, taking each block's alignment into account.
 * For quarter-turn rotations it swaps the axes. WithTextBlocks returns a copy with new blocks and
 * the same placement.
 */
using Dratanor.Elements.Text.Results;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.MathUtility;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Library;
using static Dratanor.Library.Validation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Elements.Artifacts
{
    public sealed class TextFlowArtifact : IBoundedArtifact
    {
        private const byte c_typeIdentifier = 8;

        public TextFlowArtifact(Rectangle bounds, double rotation, Size layoutSize, int zOrder, ImmutableArray<TextFlowBlock> textBlocks, object? data = null)
        {
            Bounds = Validation.ValidateArgument(bounds);
            Rotation = rotation;
            LayoutSize = layoutSize;
            ZOrder = zOrder;
            TextBlocks = textBlocks;
            Data = data;
        }

        public Rectangle Bounds { get; }

        public object? Data { get; }

        /// <summary>
        /// An artifact with no blocks also counts as empty, because All is true for an empty array.
        /// </summary>
        public bool IsEmpty => TextBlocks.All(x => x.IsEmpty);

        public Size LayoutSize { get; }
        public double Rotation { get; }
        public ImmutableArray<TextFlowBlock> TextBlocks { get; }
        public int ZOrder { get; }

        /// <summary>
        /// Goes through the constructor again, so the bounds validation runs again.
        /// </summary>
        public TextFlowArtifact WithTextBlocks(ImmutableArray<TextFlowBlock> textBlocks)
        {
            return new TextFlowArtifact(Bounds, Rotation, LayoutSize, ZOrder, textBlocks, Data);
        }

        /// <summary>
        /// Hashes the placement, rotation and layout size, then lets each block append its own data
        /// in order.
        /// </summary>
        public void BuildHash(ArtifactHashBuilder writer)
        {
            writer.Write(c_typeIdentifier);
            writer.Write(Bounds);
            writer.Write(Rotation);
            writer.Write(LayoutSize);

            foreach (var block in TextBlocks)
                block.BuildHash(writer);
        }

        public Rectangle GetDrawBounds()
        {
            // When the rotation modulo 180 is close to 90, as for 90 or 270 degrees, width and
            // height are swapped. The extent is then measured along the original height.
            var rotated = Rotation.Modulo(180).IsCloseTo(90);
            var area = rotated ?
                       new Size(Bounds.Height, Bounds.Width) :
                       Bounds.Size;

            // Each block maps to its start and end: with an area width of 200, an 80-wide centred
            // block spans 60 to 140 and a 50-wide left block spans 0 to 50, giving 0 to 140. Other
            // alignments fall back to left. With no blocks the span is the full width, and
            // DefaultIfEmpty also lets Aggregate run without a seed.
            var extent = TextBlocks
                .Select(x => x.TextAlignment switch
                {
                    TextAlignment.Left => (0.0, x.Width),
                    TextAlignment.Right => (area.Width - x.Width, area.Width),
                    TextAlignment.Center => ((area.Width - x.Width) / 2, (x.Width + area.Width) / 2),
                    _ => (0.0, x.Width)
                })
                .DefaultIfEmpty((0, area.Width))
                .Aggregate((a, x) => (Math.Min(a.Item1, x.Item1), Math.Max(a.Item2, x.Item2)));

            return rotated ?
                   new Rectangle(Bounds.Left, Bounds.Top + extent.Item1, Bounds.Width, extent.Item2 - extent.Item1) :
                   new Rectangle(Bounds.Left + extent.Item1, Bounds.Top, extent.Item2 - extent.Item1, Bounds.Height);
        }
    }
}
