/*
 * Declares a record command that sets a ClippingVisibility value for a value axis, and the handler
 * that applies it. Execute builds a visibility process from the enum value, nests it in a
 * ChangeValueAxisSettingsProcess addressed by ValueAxisKey, and runs that through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetClippingVisibilityCommand( ValueAxisKey ValueAxisKey, ClippingVisibility Visibility );

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetClippingVisibilityCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetClippingVisibilityCommandHandler : ICommandHandler<SetClippingVisibilityCommand, ICommandContext>
{
	public void Execute( SetClippingVisibilityCommand command, ICommandContext ctx )
	{
		// Because the target is a value axis rather than a chart object, the outer process is
		// ChangeValueAxisSettingsProcess, not ChangePageObjectProcess.
		var innerprocess = new SetClippingVisibilityProcess( command.Visibility );
		var process = new ChangeValueAxisSettingsProcess( command.ValueAxisKey, innerprocess );

		ctx.Run( process );
	}
}
