namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Manages the registration session.
/// </summary>
public interface ISessionService : IDisposable
{
    /// <summary>
    /// Begins registering the session.
    /// </summary>
    void Start();
}
