/*
 * Yields true when the bound tool type equals the ToolType given as ConverterParameter. Null
 * yields false, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Converters
{
    public class ToolTypeToBooleanConverter : System.Windows.Data.IValueConverter
    {
        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            // Both the value and the parameter are cast to ToolType, so the binding must supply a
            // ToolType parameter.
            var toolType = (ToolType)value;
            var toolTypeParam = (ToolType)parameter;

            return toolType == toolTypeParam;
        }
    }
}
