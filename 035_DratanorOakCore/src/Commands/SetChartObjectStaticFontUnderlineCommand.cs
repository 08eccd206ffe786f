/*
 * Defines an immutable command that holds an underline on/off flag for a chart object's static
 * text, together with the target it applies to, and the handler that turns it into work. Execute
 * builds an underline process from the flag and target, wraps it in a ChartObject change process
 * keyed by PageObjectKey, and runs that through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetChartObjectStaticFontUnderlineCommand
{
	public SetChartObjectStaticFontUnderlineCommand( PageObjectKey pageObjectKey, IStaticCustomizationTarget target, bool fontUnderline )
	{
		PageObjectKey = pageObjectKey;
		FontUnderline = fontUnderline;
		// The target is checked after the key and flag are assigned, but a null target still
		// throws ArgumentNullException, so no half-built command reaches a handler.
		Target = target ?? throw new ArgumentNullException( nameof( target ) );
	}

	public bool FontUnderline { get; }
	public PageObjectKey PageObjectKey { get; }
	public IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric( "093F2E46-C040-4D65-B919-38FEE5B624BE" )]
[RequiredLicenseCapability( LicenseCapability.Edit )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetChartObjectStaticFontUnderlineCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetChartObjectStaticFontUnderlineCommandHandler :
	ICommandHandler<SetChartObjectStaticFontUnderlineCommand, ICommandContext>
{
	public void Execute( SetChartObjectStaticFontUnderlineCommand command, ICommandContext ctx )
	{
		var process = new Processes.ProjectProcesses.ChangePageObjectProcess<ChartObject>(
			command.PageObjectKey,
			new Processes.PageObjectProcesses.SetChartObjectStaticFontUnderlineProcess( command.FontUnderline, command.Target ) );

		ctx.Run( process );
	}
}
