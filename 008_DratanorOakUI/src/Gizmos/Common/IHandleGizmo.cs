namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// A gizmo that is a drag handle on a chart part (the category axis gap handles).
    /// </summary>
    public interface IHandleGizmo
    {
    }
}
