/*
 * Declares a record command that sets the clipping line thickness of a value axis, and its
 * handler. Execute builds a thickness process from the double, nests it inside a
 * ChangeValueAxisSettingsProcess for ValueAxisKey, and hands the outer process to the context's
 * Run.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Record equality compares both members, so two commands with thickness 1.5 for the same axis key
/// are equal.
/// </summary>
public sealed record SetClippingLineThicknessCommand( ValueAxisKey ValueAxisKey, double LineThickness );

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetClippingLineThicknessCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetClippingLineThicknessCommandHandler : ICommandHandler<SetClippingLineThicknessCommand, ICommandContext>
{
	public void Execute( SetClippingLineThicknessCommand command, ICommandContext ctx )
	{
		var innerprocess = new SetClippingLineThicknessProcess( command.LineThickness );
		var process = new ChangeValueAxisSettingsProcess( command.ValueAxisKey, innerprocess );
		ctx.Run( process );
	}
}
