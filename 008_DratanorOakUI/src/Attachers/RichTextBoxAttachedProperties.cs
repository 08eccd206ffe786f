using System.Windows;

namespace Dratanor.Oak.UI.Attachers
{
    /// <summary>
    /// A new value of the cache break makes the rich text box measure and arrange again, so a box
    /// arranged at a new place lays its document out anew instead of reusing the cached layout.
    /// </summary>
    public static class RichTextBoxAttachedProperties
    {
        public static readonly DependencyProperty RichTextBoxCacheBreakProperty = DependencyProperty.RegisterAttached(
            "RichTextBoxCacheBreak",
            typeof(double),
            typeof(RichTextBoxAttachedProperties),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static void SetRichTextBoxCacheBreakProperty(UIElement element, double value) => element.SetValue(RichTextBoxCacheBreakProperty, value);
    }
}
