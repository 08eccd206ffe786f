/*
 * Shape control that displays a string. Its settings live in an immutable nested Node carried in
 * the element's node argument. Measuring asks the node's text measurer for the text size and
 * passes the measured height on as measure data. Arranging keeps that data and the given size
 * unchanged. Rendering centres a box of that height vertically in the final bounds and yields one
 * TextArtifact. The Node's With* methods return changed copies, which TextShapeExtensions installs
 * through WithNode.
 */
using System;
using System.Collections.Generic;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Controls.Shapes
{
	public class TextShape : Shape
	{
		public TextShape( ElementNodeArgument arg )
			: base( Element.GetBaseArgument( arg ) )
		{
			// The shape reads its text settings from the Node in the argument. The base
			// constructor receives the argument from Element.GetBaseArgument.
			TextShapeNode = arg.GetNode<Node>();
		}

		public ImmutableFont Font => TextShapeNode.Font;

		public System.Windows.Media.Color Foreground => TextShapeNode.Foreground;

		public System.Windows.TextAlignment TextAlignment => TextShapeNode.TextAlignment;

		public string Text => TextShapeNode.Text;

		internal Node TextShapeNode { get; }

		public TextTrimming TextTrimming => TextShapeNode.TextTrimming;

		public TextWrapping TextWrapping => TextShapeNode.TextWrapping;

		/// <summary>
		/// The measured text height is forwarded untouched, so RenderControl receives the same
		/// double that MeasureControl produced.
		/// </summary>
		protected override (Size size, object data) ArrangeControl( Size arrangeSize, object measureData )
		{
			return (arrangeSize, measureData);
		}

		protected internal override T CreateInstance<T>( ElementNodeArgument arg )
		{
			return new TextShape( arg ) as T;
		}

		/// <summary>
		/// Starts from the default stack plus a Node with empty text, the default font, left
		/// alignment, black foreground, character-ellipsis trimming and wrapping on.
		/// </summary>
		public static TextShape Create( Dratanor.Elements.Text.ITextMeasurer textMeasurer )
		{
			return new TextShape( DefaultStack.Add( Node.Create( textMeasurer ) ) );
		}

		protected override ElementNodeArgument GetNodesReplacedBy( IElementNode node )
		{
			// If the replacing node is a Node, it takes the place of the current one. Any other
			// node type keeps the current TextShapeNode in the argument.
			return base.GetNodesReplacedBy( node ).Add( node as Node ?? TextShapeNode );
		}

		protected override (Size size, object data) MeasureControl( Size availableSize )
		{
			// Measuring always uses CharacterEllipsis, whatever the TextTrimming property holds.
			// That property is still passed to the artifact.
			var measured = TextShapeNode.TextMeasurer.MeasureText( Text, availableSize, Font, TextWrapping, TextTrimming.CharacterEllipsis );
			return (measured, measured.Height);
		}

		protected override IEnumerable<IRenderArtifact> RenderControl( Rectangle bounds, object data )
		{
			// The measure data is the double height from MeasureControl, passed through
			// ArrangeControl. Any other type here fails the cast.
			var textHeight = (double)data;

			// Example: bounds height 40 and text height 16 give a yOffset of 12, so the text box
			// spans Y+12 to Y+28. Taller text gives a negative offset.
			var yOffset = (bounds.Height - textHeight) / 2d;
			bounds = new Rectangle( bounds.X, bounds.Y + yOffset, bounds.Width, textHeight );
			yield return new TextArtifact( bounds, ZOrder, Text, Foreground, TextAlignment, Font, TextTrimming, TextWrapping );
		}

		internal sealed class Node : IElementNode
		{
			public Node( string text, ImmutableFont font, System.Windows.TextAlignment textAlignment, System.Windows.Media.Color foreground, TextTrimming textTrimming, TextWrapping textWrapping, Dratanor.Elements.Text.ITextMeasurer textMeasurer )
			{
				TextAlignment = textAlignment;
				Text = text;
				Foreground = foreground;
				Font = font;
				TextTrimming = textTrimming;
				TextWrapping = textWrapping;
				// Only the measurer is checked for null. The text and other values are stored as
				// given.
				TextMeasurer = textMeasurer ?? throw new ArgumentNullException( nameof( textMeasurer ) );
			}

			public ImmutableFont Font { get; }

			public System.Windows.Media.Color Foreground { get; }

			public System.Windows.TextAlignment TextAlignment { get; }

			public Dratanor.Elements.Text.ITextMeasurer TextMeasurer { get; }

			public string Text { get; }

			public TextTrimming TextTrimming { get; }

			public TextWrapping TextWrapping { get; }

			internal static Node Create( Dratanor.Elements.Text.ITextMeasurer textMeasurer )
			{
				// Sets the starting values that Create hands to a new TextShape.
				return new Node( string.Empty, ImmutableFont.Default, System.Windows.TextAlignment.Left, System.Windows.Media.Colors.Black, TextTrimming.CharacterEllipsis, TextWrapping.Wrap, textMeasurer );
			}

			internal Node WithFont( ImmutableFont font )
			{
				// Each With* method copies every other field and replaces one, leaving this node
				// unchanged.
				return new Node( Text, font, TextAlignment, Foreground, TextTrimming, TextWrapping, TextMeasurer );
			}

			internal Node WithForeground( System.Windows.Media.Color foreground )
			{
				return new Node( Text, Font, TextAlignment, foreground, TextTrimming, TextWrapping, TextMeasurer );
			}

			internal Node WithTextAlignment( System.Windows.TextAlignment textAlignment )
			{
				return new Node( Text, Font, textAlignment, Foreground, TextTrimming, TextWrapping, TextMeasurer );
			}

			internal Node WithText( string text )
			{
				return new Node( text, Font, TextAlignment, Foreground, TextTrimming, TextWrapping, TextMeasurer );
			}

			internal Node WithTextWrapping( TextWrapping textWrapping )
			{
				return new Node( Text, Font, TextAlignment, Foreground, TextTrimming, textWrapping, TextMeasurer );
			}
		}
	}
}
