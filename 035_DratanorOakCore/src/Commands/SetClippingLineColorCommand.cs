/*
 * Declares a positional record command for changing the clipping line colour of a value axis, and
 * the handler that executes it. The handler builds a colour process from the IColorPointer, wraps
 * it in a value-axis settings change process addressed by ValueAxisKey, and runs that through the
 * context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// As a positional record it has value equality over the axis key and the colour pointer.
/// </summary>
public sealed record SetClippingLineColorCommand( ValueAxisKey ValueAxisKey, IColorPointer Color );

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetClippingLineColorCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetClippingLineColorCommandHandler : ICommandHandler<SetClippingLineColorCommand, ICommandContext>
{
	public void Execute( SetClippingLineColorCommand command, ICommandContext ctx )
	{
		var innerprocess = new SetClippingLineColorProcess( command.Color );
		var process = new ChangeValueAxisSettingsProcess( command.ValueAxisKey, innerprocess );
		ctx.Run( process );
	}
}
