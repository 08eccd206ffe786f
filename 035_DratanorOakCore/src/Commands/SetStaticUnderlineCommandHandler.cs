/*
 * Handles SetUnderlineCommand by building a static underline process from the command's flag and
 * target. It wraps that process in a page-object change for the table object key and runs it
 * through the context. The attributes mark it as needing exactly one selected page object.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("272d05d3-5cc2-4a07-b06c-098488ee0e4e")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetUnderlineCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticUnderlineCommandHandler
    : ICommandHandler<SetUnderlineCommand, ICommandContext>
{
    public void Execute(SetUnderlineCommand command, ICommandContext ctx)
    {
        var tableObjectKey = command.TableObjectKey;
        var target = command.Target;

        // The flag is passed through unchanged, so the same process type handles both turning
        // underline on and turning it off.
        var process = new SetTableObjectStaticFontUnderlineProcess(command.IsUnderline, target);

        ctx.Run(new ChangePageObjectProcess<Core.DocumentModel.TableObject>(tableObjectKey, process));
    }
}
