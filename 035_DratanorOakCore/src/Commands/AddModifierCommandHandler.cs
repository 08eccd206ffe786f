/*
 * Handles an add-modifier command by running a process that attaches one modifier, with its group
 * key, to the page object named by the command. Execute runs that process on the context first and
 * only then builds the analytics data for the call. That data records the modifier's type name and
 * the name of the page object found for the key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ModifierProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("3e5dab19-4ae3-4ea7-9964-93021234fbc8")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddModifierCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddModifierCommandHandler(IResultInspector resultInspector)
    : ICommandHandler<AddModifierCommand, ICommandContext>, ITrackMetricsCommandHandler<AddModifierCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));

    private CommandExecutionData CreateCommandExecutionData(AddModifierCommand command)
    {
        IPageObjectResult? pageObjectResult = _resultInspector.FindPageObjectResult(command.PageObjectKey);
        // When no page object result exists for the key, the metric category falls back to
        // "Unknown" instead of failing.
        string categoryName = pageObjectResult != null ? pageObjectResult.PageObject.Name : "Unknown";

        return CommandExecutionData.Create()
            .WithValue("ModifierName", command.Modifier.TypeName())
            .WithValue("ProductCategory", categoryName);
    }

    /// <summary>
    /// The explicit interface form returns nothing, so it forwards to the public overload and drops
    /// the execution data.
    /// </summary>
    void ICommandHandler<AddModifierCommand, ICommandContext>.Execute(AddModifierCommand command, ICommandContext ctx) => Execute(command, ctx);

    public CommandExecutionData Execute(AddModifierCommand command, ICommandContext ctx)
    {
        AddModifierProcess process = new AddModifierProcess(command.PageObjectKey, command.Modifier, command.ModifierGroupKey);

        ctx.Run(process);

        // The lookup runs after the process, so the category name reflects the page object as it
        // is after the change.
        return CreateCommandExecutionData(command);
    }
}
