/*
 * Handles a request to point one series of a plot definition at a different data dimension. Unlike
 * the page-object handlers, Execute passes the three keys straight into UpdateSeriesDataKeyProcess
 * and runs it on the context, with no ChangePageObjectProcess wrapper around it.
 */
using Dratanor.Logging;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;


namespace Dratanor.Oak.Core.Commands;

public sealed record UpdateSeriesDataKeyCommand( PlotDefinitionKey            PlotDefinitionKey
                                               , SeriesKey                    SeriesKey
                                               , DataDimensionKey             DataDimensionKey
                                               );

/// <summary>
/// Marked as needing the EditData capability, and registered as a scoped handler for this command
/// under the CommandHandlers group.
/// </summary>
[RequiredLicenseCapability( Dratanor.WebApi.Models.LicenseCapability.EditData )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<UpdateSeriesDataKeyCommand, ICommandContext> ), false, "CommandHandlers" )]
public sealed class UpdateSeriesDataKeyCommandHandler : ICommandHandler<UpdateSeriesDataKeyCommand, ICommandContext>
{
    public void Execute( UpdateSeriesDataKeyCommand command, ICommandContext ctx )
    {
        ctx.Run(new UpdateSeriesDataKeyProcess(command.PlotDefinitionKey, command.SeriesKey, command.DataDimensionKey));
    }
}
