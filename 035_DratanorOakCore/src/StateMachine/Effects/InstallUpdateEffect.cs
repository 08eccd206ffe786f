/*
 * Carries what an install needs: the local path of the downloaded update, the version now running
 * and the update information being installed. The constructor stores them as given, with no
 * checks.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Installs a downloaded update.
/// </summary>
public sealed class InstallUpdateEffect : IApplicationEffect
{
    public InstallUpdateEffect(string localFilePath, AppVersion current, UpdateVersionInformation installing)
    {
        LocalFilePath = localFilePath;
        Current = current;
        Installing = installing;
    }

    public string LocalFilePath { get; }
    public AppVersion Current { get; }
    public UpdateVersionInformation Installing { get; }
}
