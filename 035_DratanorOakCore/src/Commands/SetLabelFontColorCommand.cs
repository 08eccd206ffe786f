/*
 * Sets the font color of the chart labels chosen by one customization target. The command holds
 * only the color pointer, the plot definition key and the target. The handler wraps a label font
 * color process in a process that changes that plot definition, and runs it through the command
 * context.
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
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetLabelFontColorCommand
{
    /// <summary>
    /// A null color or target throws ArgumentNullException at construction; the key is stored
    /// without a check.
    /// </summary>
    public SetLabelFontColorCommand(IColorPointer color, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
    {
        Color = color ?? throw new ArgumentNullException(nameof(color));
        PlotDefinitionKey = plotDefinitionKey;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IColorPointer Color { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public IStaticCustomizationTarget Target { get; }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelFontColorCommand, ICommandContext>), false, "CommandHandlers", null)]
[TrackMetric("DDF46604-2E1E-4955-B94E-8206930B23A3")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[VisualizeProgress]
public sealed class SetLabelFontColorCommandHandler : ICommandHandler<SetLabelFontColorCommand, ICommandContext>
{
    public void Execute(SetLabelFontColorCommand command, ICommandContext ctx)
    {
        // The inner process works on the plot definition that the outer process selects by key.
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelFontColorProcess(command.Color, command.Target)));
    }
}
