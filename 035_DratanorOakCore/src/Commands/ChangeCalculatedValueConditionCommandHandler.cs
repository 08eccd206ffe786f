/*
 * Runs a ChangeCalculatedValueConditionProcess<T>, built from the command's condition and modifier
 * key, through the command context. The type parameter T flows unchanged from command to condition
 * to process, so there is one closed handler type per result type.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Condition - optional value comparator - i.e. a calculation result like bool or int
/// </summary>
[TrackMetric("1BB37D19-92AB-4EA7-A6B2-032BBD70D7CD")]
[VisualizeProgress]
public sealed class ChangeCalculatedValueConditionCommandHandler<T> : ICommandHandler<ChangeCalculatedValueConditionCommand<T>, ICommandContext>
{
    public void Execute(ChangeCalculatedValueConditionCommand<T> command, ICommandContext ctx)
    {
        ctx.Run(new ChangeCalculatedValueConditionProcess<T>(command.Condition, command.ModifierKey));
    }
}
