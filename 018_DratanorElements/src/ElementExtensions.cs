/*
 * Fluent helpers that copy the element's Node record with one or two layout settings changed and
 * build a new element from it through Element.WithNode. Record with-expressions create a copy, so
 * the receiver's node is not modified. Each helper returns the result as the receiver's static
 * type T.
 */
using Dratanor.Library.Geometry;
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements;


public static class ElementExtensions {
    /// <summary>
    /// A new element of the receiver's type with the node replaced.
    /// </summary>
    public static T WithNode<T>(this T self, IElementNode node) where T : Element =>
        self.WithNode<T>(node);

    public static T WithAlignment<T>(this T self, HorizontalAlignment horizontalAlignment,
                                     VerticalAlignment verticalAlignment) where T : Element =>
        self.WithNode<T>(
            self.ElementNode with {
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            }
        );

    /// <summary>
    /// Passing double.NaN restores automatic sizing, which MinMax treats as no explicit size.
    /// </summary>
    public static T WithHeight<T>(this T self, double height) where T : Element =>
        self.WithNode<T>(self.ElementNode with { Height = height });

    public static T WithHorizontalAlignment<T>(this T self, HorizontalAlignment horizontalAlignment)
        where T : Element =>
        self.WithNode<T>(
            self.ElementNode with { HorizontalAlignment = horizontalAlignment }
        );

    public static T WithLayoutTag<T>(this T self, LayoutTag? layoutTag) where T : Element =>
        self.WithNode<T>(self.ElementNode with { LayoutTag = layoutTag });

    public static T WithMargin<T>(this T self, Thickness margin) where T : Element =>
        self.WithNode<T>(self.ElementNode with { Margin = margin });

    /// <summary>
    /// Sets both minimums; negative values are later treated as 0 by MinMax.
    /// </summary>
    public static T WithMinSize<T>(this T self, Size size) where T : Element =>
        self.WithNode<T>(
            self.ElementNode with {
                MinHeight = size.Height,
                MinWidth = size.Width
            }
        );

    /// <summary>
    /// Sets the explicit size on both axes; MinMax keeps each value within that axis's min and max.
    /// </summary>
    public static T WithSize<T>(this T self, double width, double height) where T : Element =>
        self.WithNode<T>(self.ElementNode with {
            Width = width,
            Height = height
        });

    public static T WithVerticalAlignment<T>(this T self, VerticalAlignment verticalAlignment) where T : Element =>
        self.WithNode<T>(
            self.ElementNode with { VerticalAlignment = verticalAlignment }
        );

    public static T WithVisibility<T>(this T self, Visibility visibility) where T : Element =>
        self.WithNode<T>(self.ElementNode with { Visibility = visibility });

    public static T WithWidth<T>(this T self, double width) where T : Element =>
        self.WithNode<T>(self.ElementNode with { Width = width });

    /// <summary>
    /// The value is stored on the node only; no layout pass in Element reads it.
    /// </summary>
    public static T WithZOrder<T>(this T self, int zOrder) where T : Element =>
        self.WithNode<T>(self.ElementNode with { ZOrder = zOrder });
}
