/*
 * Immutable render artifact that holds one block of text together with its bounds, draw order,
 * colour, alignment, font, trimming and wrapping. TextShape.RenderControl creates it. Its hash
 * input is a type tag followed by the text and its styling fields.
 */
using System;
using System.Windows.Media;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Foundation.Hashing;
using Dratanor.Library.Serializable;

namespace Dratanor.Elements.Artifacts
{
	[Obsolete( "User the TextFlow system instead" )]
	public sealed class TextArtifact : IRenderArtifact, IBoundedArtifact
	{
		/// <summary>
		/// Written first in BuildHash, so this artifact's hash input starts with a tag for its
		/// kind.
		/// </summary>
		const byte c_typeIdentifier = 7;

		public TextArtifact( Rectangle bounds, int zOrder, string text, Color foregroundColor, System.Windows.TextAlignment textAlignment, ImmutableFont font, TextTrimming textTrimming, TextWrapping textWrapping )
		{
			Bounds = bounds;
			ZOrder = zOrder;
			Text = text;
			ForegroundColor = foregroundColor;
			TextAlignment = textAlignment;
			Font = font;
			TextTrimming = textTrimming;
			TextWrapping = textWrapping;
		}

		public Rectangle Bounds { get; }

		/// <summary>
		/// A text artifact carries no extra payload, so this always returns null.
		/// </summary>
		public object Data => null;

		public ImmutableFont Font { get; }

		public Color ForegroundColor { get; }

		public LineAlignment LineAlignment { get; }

		public System.Windows.TextAlignment TextAlignment { get; }

		public string Text { get; }

		public TextTrimming TextTrimming { get; }

		public TextWrapping TextWrapping { get; }

		public int ZOrder { get; }

		public void BuildHash( ArtifactHashBuilder writer )
		{
			// The write order fixes the hash. Reordering or inserting writes changes every hash
			// this artifact produces. Bounds and ZOrder are not written.
			writer.Write( c_typeIdentifier );
			writer.Write( Text );
			writer.Write( ForegroundColor.ToColor() );
			writer.Write( (Enum)TextAlignment );
			writer.Write( Font );
			writer.Write( (Enum)TextTrimming );
			writer.Write( (Enum)TextWrapping );
		}

		/// <summary>
		/// The drawn area is taken to be exactly the layout bounds.
		/// </summary>
		public Rectangle GetDrawBounds()
		{
			return Bounds;
		}
	}
}
