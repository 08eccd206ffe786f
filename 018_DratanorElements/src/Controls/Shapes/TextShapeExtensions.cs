/*
 * Fluent setters for TextShape. Each builds a modified copy of the shape's current Node and passes
 * it to WithNode. The result comes back typed as the caller's own TextShape subtype, so calls can
 * be chained without casts.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Controls.Shapes
{
	public static class TextShapeExtensions
	{
		/// <summary>
		/// T is inferred from the receiver, so a subclass instance comes back as that subclass. The
		/// shape is returned from WithNode&lt;T&gt; rather than changed in place.
		/// </summary>
		public static T WithFont<T>( this T self, ImmutableFont font ) where T : TextShape
		{
			return self.WithNode<T>( self.TextShapeNode.WithFont( font ) );
		}

		public static T WithForeground<T>( this T self, System.Windows.Media.Color foreground ) where T : TextShape
		{
			return self.WithNode<T>( self.TextShapeNode.WithForeground( foreground ) );
		}

		public static T WithTextAlignment<T>( this T self, System.Windows.TextAlignment textAlignment ) where T : TextShape
		{
			return self.WithNode<T>( self.TextShapeNode.WithTextAlignment( textAlignment ) );
		}

		public static T WithText<T>( this T self, string text ) where T : TextShape
		{
			// The text is passed through unchecked, including null.
			return self.WithNode<T>( self.TextShapeNode.WithText( text ) );
		}

		public static T WithTextWrapping<T>( this T self, TextWrapping textWrapping ) where T : TextShape
		{
			return self.WithNode<T>( self.TextShapeNode.WithTextWrapping( textWrapping ) );
		}
	}
}
