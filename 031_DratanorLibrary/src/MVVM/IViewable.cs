namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// Marks a view model or a view that a window or a content host can show.
    /// </summary>
    public interface IViewable
    {
    }
}
