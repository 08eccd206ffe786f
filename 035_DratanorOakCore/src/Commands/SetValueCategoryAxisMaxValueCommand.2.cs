/*
 * Carries a chart page object key and a maximum value with its axis value mode, and turns them
 * into a change on that chart. The handler builds a max-value process from the value, wraps it in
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

public sealed class SetValueCategoryAxisMaxValueCommand
{
    public SetValueCategoryAxisMaxValueCommand( 
        PageObjectKey pageObjectKey,
        ModableValue<double, AxisValueMode> value)
    {
        PageObjectKey = pageObjectKey;
        // A null value throws ArgumentNullException here, so the handler never builds a process
        // from a null value; the key is stored unchecked.
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public PageObjectKey PageObjectKey { get; }
    public ModableValue<double, AxisValueMode> Value { get; }
}

[VisualizeProgress]
[TrackMetric("F7140E33-C06D-4007-800C-9D462C6B78CE")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueCategoryAxisMaxValueCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class SetValueCategoryAxisMaxValueCommandHandler : ICommandHandler<SetValueCategoryAxisMaxValueCommand, ICommandContext>
{
    public void Execute(SetValueCategoryAxisMaxValueCommand command, ICommandContext ctx)
    {
        // The handler does no work of its own: the inner process holds the value and the outer
        // process receives the key and the ChartObject type.
        ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetValueCategoryAxisMaxValueProcess(command.Value)));
    }
}
