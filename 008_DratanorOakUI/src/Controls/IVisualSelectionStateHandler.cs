/*
 * Receives a VisualSelectionState value to apply.
 */
namespace Dratanor.Oak.UI.Controls
{
    public interface IVisualSelectionStateHandler
    {
        void SetVisualSelectionState(VisualSelectionState state);
    }
}
