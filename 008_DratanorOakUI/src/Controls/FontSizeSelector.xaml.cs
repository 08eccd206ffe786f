/*
 * A user control that edits a nullable font size through a combo box holding a fixed list of sizes
 * from 8 to 72. The dependency property holds the value: its change callback copies each new value
 * into the box's selection and text. Picking a list item writes back into the property, and
 * pressing Return commits typed text after clamping it. The property binds two-way by default and
 * starts at 11.
 */
namespace Dratanor.Oak.UI.Controls
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;

   public partial class FontSizeSelector : UserControl
   {
      public static readonly DependencyProperty SelectedFontSizeProperty = DependencyProperty.Register(
          nameof(SelectedFontSize),
          typeof(double?),
          typeof(FontSizeSelector),
          new FrameworkPropertyMetadata(
              (double?)11.0,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
              OnSelectedFontSizeChanged));

      public FontSizeSelector()
      {
         InitializeComponent();

         // The initial value is copied by hand because the change callback only runs on a change,
         // not for the default.
         StyleFontSize.ItemsSource = GetFontSizes().ToArray();
         StyleFontSize.SelectedValue = SelectedFontSize;
         StyleFontSize.Text = SelectedFontSize?.ToString();
      }

      public double? SelectedFontSize
      {
         get => (double?)GetValue(SelectedFontSizeProperty);
         set => SetValue(SelectedFontSizeProperty, value);
      }

      private static void OnSelectedFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (d is FontSizeSelector selector)
         {
            // A null value clears both the selection and the text.
            var fontSize = e.NewValue as double?;

            selector.StyleFontSize.SelectedValue = fontSize;
            selector.StyleFontSize.Text = fontSize?.ToString();
         }
      }

      protected override void OnPreviewKeyDown(KeyEventArgs e)
      {
         // Only Return is intercepted, so every other key reaches the combo box as usual.
         if (e.Key != Key.Return)
            return;

         e.Handled = true;

         if (double.TryParse(StyleFontSize.Text, out var fontSize))
         {
            // Typed sizes are clamped to the range 1 to 72, so 100 becomes 72 and 0.5 becomes 1.
            SelectedFontSize = Math.Max(Math.Min(fontSize, 72.0), 1.0);
            return;
         }

         // Text that does not parse is replaced by the current size, or cleared when no size is
         // set.
         StyleFontSize.Text = SelectedFontSize.ToString();
      }

      private void StyleFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Deselection and non-double items are ignored, so clearing the selection leaves the size
         // unchanged.
         if (e.AddedItems.Count == 1 && e.AddedItems[0] is double fontSize)
         {
            SelectedFontSize = fontSize;
         }
      }

      private IEnumerable<double> GetFontSizes()
      {
         yield return 8.0;
         yield return 9.0;
         yield return 10.0;
         yield return 11.0;
         yield return 12.0;
         yield return 14.0;
         yield return 16.0;
         yield return 18.0;
         yield return 20.0;
         yield return 22.0;
         yield return 24.0;
         yield return 26.0;
         yield return 28.0;
         yield return 36.0;
         yield return 48.0;
         yield return 72.0;
      }
   }
}
