/*
 * Declares a record command that selects a clipping line type for a value axis by Key, and the
 * handler for it. The handler builds a line-type process from that key, wraps it in a value-axis
 * settings change process for ValueAxisKey, and runs it through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.Library.Serializable.References;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetClippingLineTypeCommand( ValueAxisKey ValueAxisKey, Key LineTypeKey );

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetClippingLineTypeCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetClippingLineTypeCommandHandler : ICommandHandler<SetClippingLineTypeCommand, ICommandContext>
{
	public void Execute( SetClippingLineTypeCommand command, ICommandContext ctx )
	{
		// The line type travels as a Key reference; the handler resolves nothing itself and passes
		// the key straight to the process.
		var innerprocess = new SetClippingLineTypeProcess( command.LineTypeKey );
		var process = new ChangeValueAxisSettingsProcess( command.ValueAxisKey, innerprocess );
		ctx.Run( process );
	}
}
