using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// The content of the colour picker's popup. It starts on the colour groups
   /// (<see cref="DefaultColors"/>) and can switch to a typed colour (<see cref="CustomColor"/>) or
   /// a colour taken from the screen (<see cref="EyeDropper"/>); a pick runs the selection command.
   /// </summary>
   public sealed class ColorSelector : ContentControl, IDisposable
   {
      private readonly ICommand _closeCommand;
      private readonly ICommand _colorSelectedCommand;
      private List<ColorGroupVM> _colorGroups;
      private Color _selectedColor;

      public ColorSelector(Color selectedColor, ICommand colorSelectedCommand, ICommand closeCommand)
      {
         _selectedColor = selectedColor;
         _colorSelectedCommand = colorSelectedCommand ?? throw new ArgumentNullException(nameof(colorSelectedCommand));
         _closeCommand = closeCommand ?? throw new ArgumentNullException(nameof(closeCommand));
         SetDefaultContent();
      }

      public List<ColorGroupVM> ColorGroups
      {
         get => _colorGroups;
         set
         {
            _colorGroups = value;
            if (Content is DefaultColors defaultColors)
            {
               defaultColors.ShowGroups(value);
            }
         }
      }

      /// <summary>
      /// True once a colour was picked through the custom colour content since the last reset.
      /// </summary>
      public bool ColorSetByCustomColor { get; private set; }

      public void Dispose()
      {
         Content = null;
      }

      /// <summary>
      /// Back to the colour groups, forgetting how the last colour was picked.
      /// </summary>
      public void SetDefaultContent()
      {
         ColorSetByCustomColor = false;
         var defaultColors = new DefaultColors(this);
         defaultColors.ShowGroups(_colorGroups);
         Content = defaultColors;
      }

      public void UpdateSelectedValue(Color color)
      {
         _selectedColor = color;
      }

      internal void Close() => _closeCommand.Execute(null);

      internal void Select(Color color)
      {
         _selectedColor = color;
         _colorSelectedCommand.Execute(color);
      }

      internal void SelectCustomColor(Color color)
      {
         ColorSetByCustomColor = true;
         Select(color);
      }

      internal void ShowCustomColor() => Content = new CustomColor(this, _selectedColor);

      internal void ShowEyeDropper() => Content = new EyeDropper(this);
   }
}
