namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// An item of a gizmo that can be part of a selection of several items (such as Gantt rows).
    /// </summary>
    public interface IMultiSelectable
    {
    }
}
