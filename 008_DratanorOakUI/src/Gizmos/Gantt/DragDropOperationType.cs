/*
 * Three Gantt drag kinds: move the whole item, or drag its start or its end.
 */
namespace Dratanor.Oak.UI.Gizmos.Gantt
{
    public enum DragDropOperationType
    {
        Move,
        Start,
        End
    }
}
