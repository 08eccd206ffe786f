namespace Dratanor.Oak.UI.Behaviors
{
    /// <summary>
    /// Redirects the key input of one element to a window.
    /// </summary>
    public interface IKeyRedirectService
    {
    }
}
