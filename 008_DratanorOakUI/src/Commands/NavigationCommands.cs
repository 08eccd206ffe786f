using System.Windows.Input;

namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Routed commands by which an editor asks the window that hosts it to open another editor; the
    /// command parameter names what to open.
    /// </summary>
    public static class NavigationCommands
    {
        public static readonly RoutedUICommand EditFilterSettings = new("Edit filter settings", nameof(EditFilterSettings), typeof(NavigationCommands));

        public static readonly RoutedUICommand EditModifierSettings = new("Edit modifier settings", nameof(EditModifierSettings), typeof(NavigationCommands));

        public static readonly RoutedUICommand ShowViewableFromFactory = new("Show", nameof(ShowViewableFromFactory), typeof(NavigationCommands));
    }
}
