using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dratanor.Library.Extensions;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Provides a converter that can calculate a margin per
    /// level of tree depth.
    ///
    /// This is used to indent tree items based upon their
    /// true depth within the tree, rather than being based
    /// upon their visual depth (which will be affected by
    /// collapsers).
    /// </summary>
    public class DepthMultiplierConverter : IValueConverter
    {
        /// <summary>
        /// The left margin added per level of depth, for example a Delta of 16 at depth 3 gives a
        /// left margin of 48.
        /// </summary>
        public double Delta { get; set; }

        #region IValueConverter Members

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // A value that is not a TreeViewItem gets no indent.
            if (!(value is TreeViewItem item))
            {
                return new Thickness(0.0);
            }

            // Only the left side is indented, and the top, right and bottom stay at zero.
            return new Thickness(Delta * item.GetDepth(), 0.0, 0.0, 0.0);
        }

        #endregion
    }
}
