/*
 * A milestone hit result that names its activity and milestone gizmos; also declares the Left,
 * Middle and Right edge results.
 */
namespace Dratanor.Oak.UI.Gizmos.Gantt
{
    public interface IMilestoneHitTestResult : IHitTestResult
    {
        ActivityGizmo ActivityGizmo { get; }
        MilestoneGizmo MilestoneGizmo { get; }
    }

    public enum ProcessHitTestEdgeResult
    {
        Left,
        Middle,
        Right
    }
}
