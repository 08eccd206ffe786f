/*
 * Upgrades a single page object chosen by its key. The constructor stores an IPageObjectUpgrader
 * and an IResultInspection. Execute passes both of them, together with the key, to
 * UpgradePageObjectsProcess. That process is run directly on the context rather than through a
 * ChangePageObjectProcess wrapper.
 */
using Dratanor.Logging;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Commands;

public sealed record UpgradePageObjectCommand( PageObjectKey PageObjectKey );

[VisualizeProgress]
[RequiredLicenseCapability( Dratanor.WebApi.Models.LicenseCapability.Edit )]
[TrackMetric("{9E48F1AF-9BC8-4F00-BC63-31D87BB3AB75}")]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<UpgradePageObjectCommand, ICommandContext> ), false, "CommandHandlers" )]
public sealed class UpgradePageObjectCommandHandler : ICommandHandler<UpgradePageObjectCommand, ICommandContext>
{
    private readonly IPageObjectUpgrader _pageObjectUpgrader;
    private readonly IResultInspection _resultInspection;

    public UpgradePageObjectCommandHandler(IPageObjectUpgrader pageObjectUpgrader, IResultInspection resultInspection)
    {
        _pageObjectUpgrader = pageObjectUpgrader;
        _resultInspection = resultInspection;
    }

    public void Execute(UpgradePageObjectCommand command, ICommandContext commandContext)
    {
        // The process type is written with its Processes.PageObjectProcesses prefix because that
        // namespace is not among this file's using directives.
        commandContext.Run(new Processes.PageObjectProcesses.UpgradePageObjectsProcess(command.PageObjectKey, _pageObjectUpgrader, _resultInspection));
    }
}
