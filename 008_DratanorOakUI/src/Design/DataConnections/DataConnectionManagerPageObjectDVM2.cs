/*
 * Variant of the base data connection page model that adds a fixed icon and colour brush and
 * always reports that no fetch is in progress.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design.DataConnections
{
    internal sealed class DataConnectionManagerPageObjectDVM2 : DataConnectionManagerPageObjectDVM
    {
        public DataConnectionManagerPageObjectDVM2()
        {
        }

        public DataConnectionManagerPageObjectDVM2(string description, string pageName) : base(description, pageName)
        {
        }

        /// <summary>
        /// Each read builds a new brush from the same RGB value, so callers never share one brush
        /// instance.
        /// </summary>
        public SolidColorBrush Brush => new SolidColorBrush(Color.FromRgb(0xFF, 0xC1, 0x07));
        public AbstractIcons Icon => AbstractIcons.FileSyncRegular;

        public override bool IsFetching => false;
    }
}
