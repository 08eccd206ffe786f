/*
 * Two values marking an item as in its original or reversed orientation.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum ItemOrientation
    {
        Original, 

        Reversed
    }
}
