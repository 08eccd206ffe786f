/*
 * Defines the command that applies a colour scheme pointer to one plot definition, and its
 * handler. The handler runs a SetColorSchemeProcess inside a ChangePlotDefinitionProcess, so the
 * change reaches only the plot definition the key names.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Immutable carrier for the scheme and its target plot definition.
/// </summary>
public sealed class SetColorSchemeCommand
{
    public SetColorSchemeCommand(
        IColorSchemePointer color,
        PlotDefinitionKey plotDefinitionKey)
    {
        // A null scheme is rejected here, so the handler never receives one. The key is a value
        // and is stored unchecked.
        this.Color = color ?? throw new ArgumentNullException(nameof(color));
        this.PlotDefinitionKey = plotDefinitionKey;
    }

    public IColorSchemePointer Color { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }
}

[TrackMetric("{B450E2D2-7DF6-4029-A517-CD9B802E93C6}")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetColorSchemeCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
public sealed class SetColorSchemeCommandHandler : ICommandHandler<SetColorSchemeCommand, ICommandContext>
{
    /// <summary>
    /// The scheme pointer is passed to the process as is. Resolving it to actual colours is left to
    /// SetColorSchemeProcess.
    /// </summary>
    public void Execute(SetColorSchemeCommand command, ICommandContext ctx)
    {
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetColorSchemeProcess(command.Color))
            );
    }
}
