/*
 * A context menu type whose default template comes from a theme style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.UI.WpfControls
{
    public sealed class ExtendedContextMenu : ContextMenu
    {
        static ExtendedContextMenu()
        {
            // Without this override, the theme would apply the plain ContextMenu style instead.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedContextMenu), new FrameworkPropertyMetadata(typeof(ExtendedContextMenu)));
        }
    }
}
