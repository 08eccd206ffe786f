namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

/// <summary>
/// Where an update of the add-in stands: up to date, available, downloading, installing and so on.
/// </summary>
public interface IVersionUpdateState
{
}
