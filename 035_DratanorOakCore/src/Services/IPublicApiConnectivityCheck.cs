namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Checks connectivity to the Public API.
/// </summary>
public interface IPublicApiConnectivityCheck
{
    /// <summary>
    /// Returns no value; callers observe only the completion of the task.
    /// </summary>
    Task CheckAsync(CancellationToken cancellationToken);
}
