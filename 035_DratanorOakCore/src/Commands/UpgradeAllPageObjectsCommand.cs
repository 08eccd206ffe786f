/*
 * Upgrades every page object in the project with one command. The handler receives an
 * IPageObjectUpgrader through its constructor. On Execute it wraps a single
 * UpgradePageObjectProcess built from that upgrader in a ChangeAllPageObjectProcess, so one
 * upgrader instance is passed to the whole run.
 */
using Dratanor.Logging;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Has no fields, because everything the upgrade needs comes from the injected upgrader.
/// </summary>
public sealed record UpgradeAllPageObjectsCommand();

[VisualizeProgress]
[RequiredLicenseCapability( Dratanor.WebApi.Models.LicenseCapability.Edit )]
[TrackMetric("{F7CE0543-2BB0-4C22-9073-4814A6623B24}")]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<UpgradeAllPageObjectsCommand, ICommandContext> ), false, "CommandHandlers" )]
public sealed class UpgradeAllPageObjectsCommandHandler : ICommandHandler<UpgradeAllPageObjectsCommand, ICommandContext>
{
    private readonly IPageObjectUpgrader _pageObjectUpgrader;

    public UpgradeAllPageObjectsCommandHandler(IPageObjectUpgrader pageObjectUpgrader)
    {
        _pageObjectUpgrader = pageObjectUpgrader;
    }

    public void Execute(UpgradeAllPageObjectsCommand command, ICommandContext commandContext)
    {
        commandContext.Run(new ChangeAllPageObjectProcess(new Processes.PageObjectProcesses.UpgradePageObjectProcess(_pageObjectUpgrader)));
    }
}
