namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// The visual state that the page object control handlers of one overlay share; the factory
    /// hands it to each handler it creates.
    /// </summary>
    public sealed class LockableVisualStateService
    {
    }
}
