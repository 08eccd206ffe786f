/*
 * Converts a grid's header visibility into a Visibility for one header part, and the converter
 * parameter names that part. With headers set to Column or Row, the result is Visible when the
 * parameter matches that kind or is None; with All it is always Visible; with None, or with any
 * other value or parameter, it is Collapsed. For example, Row with parameter Column gives
 * Collapsed, while Column with parameter None gives Visible. A result is only produced for a
 * Visibility target; any other target type gets DependencyProperty.UnsetValue. Converting back is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using JetBrains.Annotations;

namespace Dratanor.Oak.UI.Controls
{
    [Localizability(LocalizationCategory.NeverLocalize)]
    internal sealed class DataGridHeadersVisibilityToVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts hidden, so a value or parameter of the wrong type, or header visibility None,
            // ends as Collapsed.
            bool visible = false;
            if (value is DataGridHeadersVisibility headerVisibility)
            {
                if (parameter is DataGridHeadersVisibility wantedHeaderVisibility)
                {
                    switch (headerVisibility)
                    {
                        case DataGridHeadersVisibility.Column:

                            visible = wantedHeaderVisibility == DataGridHeadersVisibility.Column
                                      || wantedHeaderVisibility == DataGridHeadersVisibility.None;

                            break;

                        case DataGridHeadersVisibility.Row:

                            visible = wantedHeaderVisibility == DataGridHeadersVisibility.Row
                                      || wantedHeaderVisibility == DataGridHeadersVisibility.None;

                            break;

                        case DataGridHeadersVisibility.All:

                            visible = true;
                            break;
                    }
                }
            }

            if (targetType == typeof(Visibility))
            {
                return visible ? Visibility.Visible : Visibility.Collapsed;
            }

            return DependencyProperty.UnsetValue;
        }
    }
}
