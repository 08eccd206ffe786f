/*
 * Six margin binding modes, from None through All, plus Inherit.
 */
namespace Dratanor.Oak.UI.Enums
{
    public enum MarginBindingMode
    {
        None,
        Vertical,
        Horizontal,
        VerticalAndHorizontal,
        All,
        Inherit
    }
}
