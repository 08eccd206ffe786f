/*
 * Lays out and renders rich text blocks, optionally rotated, with trimming and optional internal
 * clipping. Measuring renders the blocks through TextFlowRenderer, using a measurer held in the
 * immutable node. The measured blocks and clipped layout size travel as an ArrangeResult from
 * measure to arrange to render. Arrange recomputes the layout size from the final size, and
 * rendering emits a text flow artifact only when it receives that result. Static helpers walk
 * paragraphs and nested lists to find the largest font size.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Elements.Text;
using Dratanor.Elements.Text.Results;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Controls
{
    public partial class TextFlow : Control
    {
        private const double c_defaultRotation = 0d;

        public TextFlow(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg)) => TextFlowNode = arg.GetNode<Node>();

        /// <summary>
        ///     Creates empty instance
        /// </summary>
        public static TextFlow Create(ITextMeasurer textMeasurer)
        {
            // Uses a node with no blocks, zero rotation, no trimming and no internal clipping.
            return new TextFlow(DefaultStack.Add(Node.Create(textMeasurer)));
        }

        /// <summary>
        ///     Creates instance with the given blocks
        /// </summary>
        public static TextFlow Create(ITextMeasurer textMeasurer, params ImmutableArray<ITextBlock> blocks)
        {
            return new TextFlow(
                DefaultStack.Add(
                    new Node(blocks, c_defaultRotation, textMeasurer, TextTrimming.None, false)));
        }

        public ImmutableArray<ITextBlock> Blocks => TextFlowNode.Blocks;

        public bool InternalClipping => TextFlowNode.InternalClipping;

        public bool IsEmpty => !Blocks.Any();

        public double Rotation => TextFlowNode.Rotation;

        public Node TextFlowNode { get; }

        public TextTrimming TextTrimming => TextFlowNode.TextTrimming;

        /// <summary>
        /// Snaps the rotation to the nearest quarter turn, then swaps width and height for an odd
        /// quarter turn. For example, 80 rounds to 90 and swaps; 30 rounds to 0 and leaves the size
        /// unchanged.
        /// </summary>
        private Size RotateAvailableSize(Size availableSize)
        {
            // When rotating make sure that we don't flip the aspect ratio of sizes
            double angleDegrees =
                (Math.Round(MathUtility.Repeat(Rotation, 360) / 90) * 90).Modulo(180);

            if (angleDegrees.IsCloseTo(90))
            {
                return new Size(availableSize.Height, availableSize.Width);
            }

            return availableSize;
        }

        /// <summary>
        /// Computes the axis-aligned bounding box of the rotated size. At 90 degrees, 100x20
        /// becomes 20x100; at 45 degrees, both sides become about (100+20)*0.707, roughly 84.85.
        /// </summary>
        private Size RotateResultSize(Size desiredSize)
        {
            // When rotating make sure that we don't flip the aspect ratio of sizes
            double angle = Rotation * Math.PI / 180;

            double width = Math.Abs(desiredSize.Width * Math.Cos(angle)) +
                           Math.Abs(desiredSize.Height * Math.Sin(angle));
            double height = Math.Abs(desiredSize.Height * Math.Cos(angle)) +
                            Math.Abs(desiredSize.Width * Math.Sin(angle));
            return new Size(width, height);
        }

        protected override (Size size, object data) ArrangeControl(Size arrangeSize, object measureData)
        {
            // Arrange depends on MeasureControl having run first and having passed its
            // ArrangeResult along.
            var data = measureData as ArrangeResult
                       ?? throw new InvalidOperationException("No measure data");

            // The measured blocks are kept, but the layout size now comes from the arranged size,
            // with the rotation swap applied again.
            var layoutSize = RotateAvailableSize(arrangeSize);
            data = new ArrangeResult(data.Blocks, layoutSize);

            return (arrangeSize, data);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T)(object)new TextFlow(arg);
        }

        public double FindLargestFontSize()
        {
            return FindLargestFontSizeInBlocks(Blocks);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            return base.GetNodesReplacedBy(node).Add(node as Node ?? TextFlowNode);
        }

        protected override (Size size, object data) MeasureControl(Size availableSize)
        {
            // When rotating make sure that we don't flip the aspect ratio of sizes
            availableSize = RotateAvailableSize(availableSize);

            var textMeasurer = TextFlowNode.TextMeasurer;
            var settings = new TextBlockRenderSettings(availableSize, TextTrimming);
            TextRenderResult result = TextFlowRenderer.Render(Blocks, settings, textMeasurer);

            double width = result.Width;
            double height = result.Height;

            // The layout size always fits the available space, even when the text's natural size
            // is larger.
            double rawHeight = Math.Min(height, availableSize.Height);
            double rawWidth = Math.Min(width, availableSize.Width);
            var layoutSize = new Size(rawWidth, rawHeight);

            // With clipping and stretch alignment, the reported size is clamped to the space.
            // Otherwise the full text size is reported, and it may exceed the available size.
            if (InternalClipping && HorizontalAlignment == HorizontalAlignment.Stretch)
            {
                width = rawWidth;
            }

            if (InternalClipping && VerticalAlignment == VerticalAlignment.Stretch)
            {
                height = rawHeight;
            }

            var actualSize = new Size(width, height);
            var data = new ArrangeResult(result.Blocks, layoutSize);
            // The reported desired size is the rotated bounding box; the stored layout size stays
            // unrotated.
            return (RotateResultSize(actualSize), data);
        }

        public bool PreventWrapping()
        {
            // Only paragraph hints are checked; list blocks are never inspected.
            return Blocks.OfType<TextParagraph>().SelectMany(x => x.Content.Hints)
                .Any(x => x.Kind == RenderingHintKind.PreventWrapping);
        }

        protected override IEnumerable<IRenderArtifact> RenderControl(
            Rectangle bounds,
            object data)
        {
            // Yields nothing when the data is not an ArrangeResult.
            if (data is ArrangeResult arrangeResult)
            {
                yield return new TextFlowArtifact(
                    bounds,
                    Rotation,
                    arrangeResult.LayoutSize,
                    ZOrder,
                    arrangeResult.Blocks);
            }
        }

        /// <summary>
        ///     Returns the contents as text string.
        /// </summary>
        /// <returns>Text represented by this instance</returns>
        public string ToPlainString()
        {
            // Paragraph texts are concatenated with no separator, and list blocks are skipped.
            return Blocks.OfType<TextParagraph>().Select(x => x.Content.Text).Pipe(string.Concat);
        }

        internal static double FindLargestFontSizeInBlocks(ImmutableArray<ITextBlock> blocks)
        {
            // DefaultIfEmpty makes an empty block array give 0 instead of throwing in Max.
            return blocks.Select(x => FindLargestFontSizeInBlock(x)).DefaultIfEmpty(0).Max();
        }

        internal static double FindLargestFontSizeInList(TextListBlock listBlock)
        {
            // Recurses into each item's blocks, so nested lists are searched at any depth.
            return listBlock.Items.Select(x => FindLargestFontSizeInBlocks(x.Blocks)).DefaultIfEmpty(0).Max();
        }

        internal static double FindLargestFontSizeInBlock(ITextBlock block)
        {
            // Block types other than paragraphs and lists count as 0.
            return block is TextParagraph paragraph ? FindLargestFontSizeInParagraph(paragraph) :
                (block is TextListBlock listBlock) ? FindLargestFontSizeInList(listBlock) : 0;
        }

        internal static double FindLargestFontSizeInParagraph(TextParagraph paragraph)
        {
            // The result starts from the paragraph's base font size, and any larger size in a key
            // frame replaces it.
            double maxSize = paragraph.Content.Style.Font.Size;

            foreach (StyleKeyFrame keyFrame in paragraph.Content.KeyFrames)
            {
                maxSize = Math.Max(maxSize, keyFrame.Style.Font.Size);
            }

            return maxSize;
        }

        /// <summary>
        ///     ArrangeResult is a result from arrange phase in layout
        /// </summary>
        public sealed class ArrangeResult
        {
            /// <summary>
            ///     ArrangeResult is a result from arrange phase in layout
            /// </summary>
            public ArrangeResult(
                ImmutableArray<TextFlowBlock> blocks,
                Size layoutSize)
            {
                Blocks = blocks;
                LayoutSize = layoutSize;
            }

            public ImmutableArray<TextFlowBlock> Blocks { get; }

            /// <summary>
            /// Treats no blocks, or one block that is itself empty, as empty.
            /// </summary>
            public bool IsEmpty => Blocks.Length == 0 || (Blocks.Length == 1 && Blocks.First().IsEmpty);

            /// <summary>
            ///     Layout size of the text flow (internal clipping)
            /// </summary>
            public Size LayoutSize { get; }
        }

        /// <summary>
        /// The explicit fields with init accessors let the extension methods copy the node with a
        /// `with` expression while changing one property.
        /// </summary>
        public sealed record Node : IElementNode
        {
            private readonly ImmutableArray<ITextBlock> m_blocks;
            private readonly double m_rotation;
            private readonly ITextMeasurer m_textMeasurer;
            private readonly TextTrimming m_textTrimming;
            private readonly bool m_internalClipping;

            public Node(
                ImmutableArray<ITextBlock> Blocks,
                double Rotation,
                ITextMeasurer TextMeasurer,
                TextTrimming TextTrimming,
                bool InternalClipping)
            {
                m_blocks = Blocks;
                m_rotation = Rotation;
                m_textMeasurer = TextMeasurer;
                m_textTrimming = TextTrimming;
                m_internalClipping = InternalClipping;
            }

            public ImmutableArray<ITextBlock> Blocks { get => m_blocks; init => m_blocks = value; }

            public double Rotation { get => m_rotation; init => m_rotation = value; }

            public ITextMeasurer TextMeasurer { get => m_textMeasurer; init => m_textMeasurer = value; }

            public TextTrimming TextTrimming { get => m_textTrimming; init => m_textTrimming = value; }

            public bool InternalClipping { get => m_internalClipping; init => m_internalClipping = value; }

            internal static Node Create(ITextMeasurer textMeasurer)
            {
                return new Node(ImmutableArray<ITextBlock>.Empty,
                    c_defaultRotation,
                    textMeasurer,
                    TextTrimming.None,
                    false);
            }

            public void Deconstruct(
                out ImmutableArray<ITextBlock> Blocks,
                out double Rotation,
                out ITextMeasurer TextMeasurer,
                out TextTrimming TextTrimming,
                out bool InternalClipping)
            {
                Blocks = this.Blocks;
                Rotation = this.Rotation;
                TextMeasurer = this.TextMeasurer;
                TextTrimming = this.TextTrimming;
                InternalClipping = this.InternalClipping;
            }
        }
    }
}
