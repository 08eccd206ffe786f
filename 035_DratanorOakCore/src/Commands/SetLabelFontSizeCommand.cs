/*
 * Sets the font size of the labels chosen by one customization target. It does this by running a
 * label font size process inside a change of the given plot definition.
 */
using Dratanor.Data.NumberFormatting;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetLabelFontSizeCommand
{
    /// <summary>
    /// Size is stored as given, with no range or sign check, so zero, negative or NaN values reach
    /// the process unchanged.
    /// </summary>
    public SetLabelFontSizeCommand(double size, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
    {
        Size = size;
        PlotDefinitionKey = plotDefinitionKey;
        // Only the target is checked for null.
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public double Size { get; }

    public IStaticCustomizationTarget Target { get; }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelFontSizeCommand, ICommandContext>), false, "CommandHandlers", null)]
[TrackMetric("e887ff82-a41f-44e3-9ca6-71192f607e10")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[VisualizeProgress]
public sealed class SetLabelFontSizeCommandHandler : ICommandHandler<SetLabelFontSizeCommand, ICommandContext>
{
    public void Execute(SetLabelFontSizeCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelFontSizeProcess(command.Size, command.Target)));
    }
}
