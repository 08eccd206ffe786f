using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A view model whose view is closed when its environment trigger fires (for instance when the
    /// edited object is deselected or removed).
    /// </summary>
    public interface IEnvironmentTriggerProvider
    {
        IEnvironmentTrigger EnvironmentTrigger { get; }
    }
}
