/*
 * Marker update phase: no update is pending or in progress.
 */
#nullable enable
namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class VersionUpToDate : IVersionUpdateState
{
}
