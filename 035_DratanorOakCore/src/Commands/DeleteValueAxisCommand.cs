/*
 * Removes a value axis from a plot definition. The command carries the plot definition key and the
 * axis key. The handler runs a remove-axis process nested inside a change-plot-definition process,
 * so the removal is applied to that plot definition only.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Grunt.Api.Models;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteValueAxisCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DeleteValueAxisHistoryCommandHandler : ICommandHandler<DeleteValueAxisCommand, ICommandContext>
{
    public void Execute(DeleteValueAxisCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
            new RemoveValueAxisProcess(command.ValueAxisKey)));
    }
}

/// <summary>
/// Both keys are fixed at construction and exposed read-only.
/// </summary>
public sealed class DeleteValueAxisCommand(PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;

    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;
}
