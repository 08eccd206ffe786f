using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Resolves services that depend on the currently active window.
/// </summary>
public interface IActiveScopeResolver
{
    /// <summary>
    /// The dependency factory of the currently active window.
    /// </summary>
    IScopedDependencyFactory ResolveDependencyFactory();

    /// <summary>
    /// The command handler container of the currently active window.
    /// </summary>
    IStatefulCommandHandlerContainer ResolveActiveWindowCommands();
}
