namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Marks a view model that the composition registers and <see cref="IViewModelFactory"/>
    /// creates, with its dependencies injected.
    /// </summary>
    public interface IInjectableViewModel
    {
    }
}
