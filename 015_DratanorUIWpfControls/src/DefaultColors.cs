/*
 * Builds the picker's default view. Each visible colour group gets a caption and a wrap panel of
 * 16-pixel swatch buttons, each base colour followed by its static variations when the pack
 * provides them. Two buttons then switch the owner to the typed-colour or the eyedropper view, and
 * a swatch click passes its colour to the owner's Select.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// The colour groups of the picker: one row of swatches a group (with a colour's shades beside
   /// it), then the buttons for a typed colour and for the eyedropper.
   /// </summary>
   public sealed class DefaultColors : StackPanel
   {
      private readonly ColorSelector _owner;

      internal DefaultColors(ColorSelector owner)
      {
         _owner = owner;
      }

      internal void ShowGroups(IEnumerable<ColorGroupVM> groups)
      {
         // Starts from empty, so calling ShowGroups again replaces the whole content; a null
         // groups sequence leaves only the two buttons.
         Children.Clear();
         foreach (var group in groups ?? new ColorGroupVM[0])
         {
            // Only a group whose Visible is false is skipped.
            if (group.Visible == false)
            {
               continue;
            }

            Children.Add(new TextBlock { Text = group.DisplayName, Margin = new Thickness(2) });
            var swatches = new WrapPanel();
            foreach (var pack in group.Colors)
            {
               swatches.Children.Add(CreateSwatch(pack.BaseColor));
               if (pack is IStaticVariationsColorPack variations)
               {
                  foreach (var shade in variations.Variations)
                  {
                     swatches.Children.Add(CreateSwatch(shade));
                  }
               }
            }

            Children.Add(swatches);
         }

         Children.Add(CreateButton("More colors...", _owner.ShowCustomColor));
         Children.Add(CreateButton("Pick from screen", _owner.ShowEyeDropper));
      }

      private static Button CreateButton(string text, System.Action onClick)
      {
         var button = new Button { Content = text, Margin = new Thickness(2) };
         button.Click += (sender, args) => onClick();
         return button;
      }

      private Button CreateSwatch(Color color)
      {
         var swatch = new Button
         {
            Width = 16,
            Height = 16,
            Margin = new Thickness(1),
            Background = new SolidColorBrush(color),
            ToolTip = color.ToString()
         };
         // Captures this swatch's own colour, so each button selects the colour it shows.
         swatch.Click += (sender, args) => _owner.Select(color);
         return swatch;
      }
   }
}
