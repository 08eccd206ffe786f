/*
 * Update phase recording that an update has been installed, holding the current version and the
 * installed update information, both required non-null.
 */
#nullable enable
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class UpdatedVersionState : IVersionUpdateState
{
    public UpdatedVersionState(AppVersion current, UpdateVersionInformation installed)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        Installed = installed ?? throw new ArgumentNullException(nameof(installed));
    }

    public AppVersion Current { get; }

    public UpdateVersionInformation Installed { get; }
}
