namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// Whether a value axis keeps its resolution and settings in step with the other axes.
/// </summary>
public enum AxisSynchronization
{
    SyncResolutionAndSettings,
    Disabled,
}
