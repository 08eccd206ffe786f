/*
 * Update phase recording that a newer version is available alongside the running one; both are
 * required, and CheckVersionMessage still runs checks from here.
 */
#nullable enable
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class UpdateAvailableVersionState : IVersionUpdateState
{
    public UpdateAvailableVersionState(AppVersion current, UpdateVersionInformation available)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        Available = available ?? throw new ArgumentNullException(nameof(available));
    }

    public UpdateVersionInformation Available { get; }

    public AppVersion Current { get; }
}
