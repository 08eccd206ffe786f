/*
 * A gizmo that answers through IsReadyForEdit whether editing can start.
 */
namespace Dratanor.Oak.UI.Gizmos
{
    public interface IEditableGizmo
    {
        bool IsReadyForEdit();
    }
}
