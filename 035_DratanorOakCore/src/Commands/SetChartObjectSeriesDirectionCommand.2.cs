/*
 * Handles SetChartObjectSeriesDirectionCommand by nesting a series-direction process inside a
 * page-object change process for ChartObject, then handing that outer process to the command
 * context's Run. The handler reads only the command's PageObjectKey and SeriesDirection.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric( "044e6f32-2f7b-4506-a798-225540a30aa9" )]
[RequiredLicenseCapability( LicenseCapability.Edit )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetChartObjectSeriesDirectionCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetChartObjectSeriesDirectionCommandHandler :
	ICommandHandler<SetChartObjectSeriesDirectionCommand, ICommandContext>
{
	public void Execute( SetChartObjectSeriesDirectionCommand command, ICommandContext ctx )
	{
		// The direction process is built as an argument and nested inside the outer process, which
		// also gets the key; the handler has no fields, so each call builds a fresh pair.
		var process = new Processes.ProjectProcesses.ChangePageObjectProcess<ChartObject>(
			command.PageObjectKey,
			new Processes.PageObjectProcesses.SetChartObjectSeriesDirectionProcess( command.SeriesDirection ) );
		ctx.Run( process );
	}
}
