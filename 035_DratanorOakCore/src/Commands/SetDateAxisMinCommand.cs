using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary> Sets the start of axis.</summary>
/// <param name="MinValue"> A value to which the axis should start.</param>
/// <param name="AxisValueMode"> Indicates whether specified value is static or dynamic.</param>
public sealed record SetDateAxisMinCommand(PageObjectKey PageObjectKey, DateTime MinValue, Dratanor.Dynamic.Settings.AxisValueMode AxisValueMode);

/// <summary>
/// Runs only with the basic features licence capability and is tracked under its own metric id,
/// separate from the max command's.
/// </summary>
[VisualizeProgress]
[TrackMetric("{09E07075-882A-4DB8-8368-B55DED93B4FB}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetDateAxisMinCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetDateAxisMinCommandHandler : ICommandHandler<SetDateAxisMinCommand, ICommandContext>
{
    public void Execute(SetDateAxisMinCommand command, ICommandContext commandContext)
    {
        // The date and its mode are passed on as given. Whether the start is fixed or dynamic is
        // left to the process.
        SetDateAxisMinProcess setDateAxisMinProcess = new(command.MinValue, command.AxisValueMode);

        ChangePageObjectProcess<ChartObject> process = ChangePageObjectProcess
            .Create(command.PageObjectKey, setDateAxisMinProcess);

        commandContext.Run(process);
    }
}
