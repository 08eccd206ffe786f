namespace Dratanor.Oak.Core
{
    /// <summary>
    /// The page-object selection as read at one moment. Nothing reads it apart from through
    /// <see cref="ISharedSelectionState.Static"/>; the dynamic state, read when asked, serves as it.
    /// </summary>
    public interface ISharedStaticSelectionState
    {
    }
}
