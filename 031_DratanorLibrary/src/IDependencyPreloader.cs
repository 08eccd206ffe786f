namespace Dratanor.Library;

/// <summary>
/// Represents a dependency that can be preloaded before service consumers start using the services.
/// </summary>
public interface IDependencyPreloader
{
    /// <summary>
    /// Runs a dependency's preparation synchronously before consumers use its services.
    /// </summary>
    void Load();
}
