namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Handles the keys pressed while the slide overlay of a window has the focus.
    /// </summary>
    public interface IKeyHandler
    {
    }
}
