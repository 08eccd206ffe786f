namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Loads the licence stored for this machine.
/// </summary>
public sealed class LoadLicenseEffect : IApplicationEffect
{
    public LoadLicenseEffect(AppVersion currentVersion)
    {
        CurrentVersion = currentVersion;
    }

    public AppVersion CurrentVersion { get; }
}
