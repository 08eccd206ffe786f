/*
 * Turns a modifier-change command into one composite project process and runs it through the
 * command context. Each modifier in the command becomes its own change process for the same
 * page-object key. Every process gets localization built from the runtime configuration's default
 * culture, which is read again for each modifier.
 */
using Dratanor.Analytics;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("297DDBCB-6D34-4821-8EB7-2AFE53F1C244")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChangeModifiersCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ChangeModifiersCommandHandler : ICommandHandler<ChangeModifiersCommand, ICommandContext>
{
    private readonly IRuntimeConfiguration _runtimeConfiguration;

    public ChangeModifiersCommandHandler(IRuntimeConfiguration runtimeConfiguration)
    {
        _runtimeConfiguration = runtimeConfiguration;
    }

    public void Execute(ChangeModifiersCommand command, ICommandContext ctx)
    {
        // Select keeps the array's order when handing the per-modifier processes to
        // CompositeProjectProcess.Create.
        var process = command.NewModifiers
           .Select(
                modifier => new Behavior.Processes.ChangeModifierProcess(
                    command.PageObjectKey,
                    modifier,
                    LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture)))
           .Pipe(CompositeProjectProcess.Create);

        // The whole set of changes reaches the context as one process in a single call, not one
        // call per modifier.
        ctx.Run(process);
    }
}
