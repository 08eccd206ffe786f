/*
 * Handles the invert command by wrapping its auxiliary key in an InvertAuxiliaryProcess and
 * running it through the command context. The handler keeps no state and does no other work.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("8a6645fe-557d-47cf-89ca-cf5bab1dd8fc")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InvertAuxillaryCommand, ICommandContext>))]
public sealed class InvertAuxillaryCommandHandler : ICommandHandler<InvertAuxillaryCommand, ICommandContext>
{
  public void Execute(InvertAuxillaryCommand command, ICommandContext ctx)
  {
    var process = new InvertAuxiliaryProcess(command.AuxiliaryKey);

    ctx.Run(process);
  }
}
