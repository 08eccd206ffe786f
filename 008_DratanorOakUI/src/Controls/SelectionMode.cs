/*
 * Four selection modes, from None through SingleCell and SingleRange to MultiRange; None is 0.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum SelectionMode
    {
        None,
        SingleCell,
        SingleRange,
        MultiRange
    }
}
