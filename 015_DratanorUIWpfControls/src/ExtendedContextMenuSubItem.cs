/*
 * Gives context menu sub-items their own default style key, so WPF looks up a theme style for this
 * type instead of the base item's, and passes the optional id to the base.
 */
namespace Dratanor.UI.WpfControls
{
    using System.Windows;

    public class ExtendedContextMenuSubItem : ExtendedContextMenuItem
    {
        static ExtendedContextMenuSubItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedContextMenuSubItem), new FrameworkPropertyMetadata(typeof(ExtendedContextMenuSubItem)));
        }

        public ExtendedContextMenuSubItem(string id = null) : base(id)
        {
        }
    }
}
