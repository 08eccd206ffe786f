using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary> Sets the end of axis.</summary>
/// <param name="MaxValue"> A value to which the axis should end.</param>
/// <param name="AxisValueMode"> Indicates whether specified value is static or dynamic.</param>
public sealed record SetDateAxisMaxCommand(PageObjectKey PageObjectKey, DateTime MaxValue, Dratanor.Dynamic.Settings.AxisValueMode AxisValueMode);

/// <summary>
/// Runs only with the basic features licence capability and is tracked under the metric id given
/// here.
/// </summary>
[VisualizeProgress]
[TrackMetric("{EF851766-EEE8-46A6-BE52-3C5ABC65FCFE}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetDateAxisMaxCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetDateAxisMaxCommandHandler : ICommandHandler<SetDateAxisMaxCommand, ICommandContext>
{
    public void Execute(SetDateAxisMaxCommand command, ICommandContext commandContext)
    {
        // The date and its mode are passed on as given. Whether the end is fixed or dynamic is
        // left to the process.
        SetDateAxisMaxProcess setDateAxisMaxProcess = new(command.MaxValue, command.AxisValueMode);

        // The change is typed to ChartObject, so the key is meant to name a chart.
        ChangePageObjectProcess<ChartObject> process = ChangePageObjectProcess
            .Create(command.PageObjectKey, setDateAxisMaxProcess);

        commandContext.Run(process);
    }
}
