/*
 * Shows a text box filled with the current colour's text, an OK button that parses it with WPF's
 * ColorConverter and hands a valid colour to the owner's SelectCustomColor, and a Cancel button
 * that returns the owner to its default content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// A colour typed as text (such as #3385B1 or a colour name). Text that is no colour is marked
   /// and nothing is picked.
   /// </summary>
   public sealed class CustomColor : StackPanel
   {
      private readonly ColorSelector _owner;
      private readonly TextBox _text;

      internal CustomColor(ColorSelector owner, Color current)
      {
         _owner = owner;
         _text = new TextBox { Text = current.ToString(), Margin = new Thickness(2) };
         var apply = new Button { Content = "OK", Margin = new Thickness(2) };
         apply.Click += (sender, args) => Apply();
         var cancel = new Button { Content = "Cancel", Margin = new Thickness(2) };
         cancel.Click += (sender, args) => _owner.SetDefaultContent();

         Children.Add(_text);
         Children.Add(apply);
         Children.Add(cancel);
      }

      private void Apply()
      {
         object color;
         try
         {
            // Trim lets surrounding spaces pass; a FormatException from the converter is treated
            // as no colour.
            color = ColorConverter.ConvertFromString(_text.Text.Trim());
         }
         catch (System.FormatException)
         {
            color = null;
         }

         if (color is Color picked)
         {
            // Clears the red border left by an earlier failed attempt.
            _text.ClearValue(Control.BorderBrushProperty);
            _owner.SelectCustomColor(picked);
         }
         else
         {
            _text.BorderBrush = Brushes.Red;
         }
      }
   }
}
