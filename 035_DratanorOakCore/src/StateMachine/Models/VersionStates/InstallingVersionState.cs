/*
 * Update phase for an install in progress: the running version and the update being installed,
 * both required non-null and fixed after construction.
 */
#nullable enable
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class InstallingVersionState : IVersionUpdateState
{
    public InstallingVersionState(AppVersion current, UpdateVersionInformation installing)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        Installing = installing ?? throw new ArgumentNullException(nameof(installing));
    }

    public AppVersion Current { get; }

    public UpdateVersionInformation Installing { get; }
}
