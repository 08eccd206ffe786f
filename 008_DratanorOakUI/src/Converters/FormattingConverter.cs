/*
 * Converts one way only: a bound RichTextBox is wrapped in a new RichTextBoxFormattingService, and
 * any other value yields null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Converters
{
  public class FormattingConverter : IValueConverter
  {
    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      // UnsetValue tells the binding that no value flows back to the source.
      return DependencyProperty.UnsetValue;
    }

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      RichTextBox richTextBox = value as RichTextBox;
      if ( richTextBox is not null )
      {
        return new RichTextBoxFormattingService( richTextBox );
      }

      return null;
    }
  }
}
