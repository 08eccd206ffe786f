using System.Windows;

namespace Dratanor.Oak.UI.Attachers
{
    /// <summary>
    /// Values a flow document carries for the text model that WPF's own properties cannot hold:
    /// whether a foreground is the high-contrast colour, and the space after each paragraph. Both
    /// are inherited, so runs and paragraphs read the document's value unless they set their own.
    /// </summary>
    public static class FlowDocumentAttachedProperties
    {
        public static readonly DependencyProperty HighContrastProperty = DependencyProperty.RegisterAttached(
            "HighContrast",
            typeof(bool?),
            typeof(FlowDocumentAttachedProperties),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ParagraphSpacingProperty = DependencyProperty.RegisterAttached(
            "ParagraphSpacing",
            typeof(double?),
            typeof(FlowDocumentAttachedProperties),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static bool? GetHighContrastProperty(DependencyObject element) => (bool?)element.GetValue(HighContrastProperty);

        public static void SetHighContrastProperty(DependencyObject element, bool? value) => element.SetValue(HighContrastProperty, value);

        public static void SetParagraphSpacingProperty(DependencyObject element, double? value) => element.SetValue(ParagraphSpacingProperty, value);
    }
}
