namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// The switches registrators read while the container is composed.
/// </summary>
public interface IStartupConfiguration
{
    bool IsEnabled(string key);
}
