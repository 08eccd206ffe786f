/*
 * Two navigation keys, Tab and Enter; Tab is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum DataGridNavigationKey
    {
        Tab,
        Enter
    }
}
