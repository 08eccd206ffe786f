/*
 * Shows a tooltip only when its bound ToolTipItem has non-blank text or a hotkey. Null, other
 * value types and empty items collapse it, and converting back is not supported.
 */
using System;
using System.Globalization;
using Dratanor.Oak.UI.DTO;
using System.Windows.Data;
using System.Windows;

namespace Dratanor.Oak.UI.Converters
{
    public class TooltipToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Implementation

        public object ConvertBack (object value,
                                   Type targetType,
                                   object parameter,
                                   CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        public object Convert (object value,
                               Type targetType,
                               object parameter,
                               CultureInfo culture)
        {
            if (value is null)
            {
                return Visibility.Collapsed;
            }

            if (value is ToolTipItem item)
            {
                // A hotkey alone is enough to show the tooltip; for example, an item with
                // whitespace-only text and a hotkey set stays visible.
                if (!string.IsNullOrWhiteSpace (item.ToolTipText) ||
                    item.ToolTipHotkey != Input.Hotkey.None)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        #endregion IValueConverter Implementation
    }
}
