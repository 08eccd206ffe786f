/*
 * Lane axis, X or Y; X is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum LaneDirection
    {
        X, Y
    }
}
