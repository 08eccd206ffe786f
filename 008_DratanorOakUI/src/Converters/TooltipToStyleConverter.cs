using System;
using System.Globalization;
using System.Windows;
using Dratanor.Oak.UI.DTO;
using System.Windows.Data;

namespace Dratanor.Oak.UI.Converters
{
    /// <summary>
    /// Dynamically determines whether tooltip style, with hotkey or without hotkey, should be used.
    /// </summary>
    public class TooltipToStyleConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Returns the style name without a hotkey.
        /// </summary>
        public string c_withoutHotkey = "Tooltip.Style.LeftWithArrow";

        /// <summary>
        /// Returns the style name with a hotkey.
        /// </summary>
        public string c_withHotkey = "Tooltip.Style.HotkeyLeftWithArrow";

        #region IValueConverter Implementation

        /// <summary>
        /// One-way only; UnsetValue tells the binding engine not to push a value back.
        /// </summary>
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
            var result = DetermineStyle (value);
            // The style name must exist in application resources. When it is missing, the indexer
            // gives null and the cast yields a null style.
            var style = (Style)Application.Current.Resources[result];

            return style;
        }

        #endregion IValueConverter Implementation

        #region Public Methods

        /// <summary>
        /// Returns the current set style, c_withHotkey or c_withoutHotkey.
        /// </summary>
        /// <returns>
        /// Returns the style name relative to the data that is bound, to determine the styling.
        /// </returns>
        public string DetermineStyle (object value)
        {
            if (value is ToolTipItem toolTipItem)
            {
                // A hotkey other than None selects the hotkey style, whatever the tooltip text
                // says.
                return toolTipItem.ToolTipHotkey != Input.Hotkey.None
                           ? c_withHotkey
                           : c_withoutHotkey;
            }

            // Anything that is not a ToolTipItem, including null, gets the plain style.
            return c_withoutHotkey;
        }

        #endregion Public Methods
    }
}
