/*
 * Carries a chart page object key and a minimum value with its axis value mode, and turns them
 * into a change on that chart. The handler builds a min-value process from the value, wraps it in
 * a page-object change process typed to ChartObject with the key, and passes it to the command
 * context to run.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using System;
using Dratanor.Oak.Core.Enums;
using Dratanor.WebApi.Models;
using Dratanor.WebApi;
using Dratanor.Dynamic.Settings;
namespace Dratanor.Oak.Core.Commands;

public sealed class SetValueCategoryAxisMinValueCommand
{
    public SetValueCategoryAxisMinValueCommand(
        PageObjectKey pageObjectKey,
        ModableValue<double, AxisValueMode> value)
    {
        PageObjectKey = pageObjectKey;
        // Only the value is null-checked; passing null throws ArgumentNullException before any
        // handler sees the command.
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public PageObjectKey PageObjectKey { get; }
    public ModableValue<double, AxisValueMode> Value { get; }
}

[VisualizeProgress]
[TrackMetric("77BCD714-C7E1-488B-9A0A-0333C81E6094")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueCategoryAxisMinValueCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class SetValueCategoryAxisMinValueCommandHandler : ICommandHandler<SetValueCategoryAxisMinValueCommand, ICommandContext>
{
    public void Execute(SetValueCategoryAxisMinValueCommand command, ICommandContext ctx)
    {
        // The min-value process is nested inside the ChartObject change process, which receives
        // the target key, and the context runs the outer one.
        ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetValueCategoryAxisMinValueProcess(command.Value)));
    }
}
