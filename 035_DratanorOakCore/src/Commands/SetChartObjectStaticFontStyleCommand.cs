/*
 * Defines an immutable command carrying a new static font style for a chart object, and the
 * handler that applies it. The handler builds a font-style process from the style and the
 * customization target, nests it inside a ChartObject page-object change process addressed by
 * PageObjectKey, and passes that outer process to the context's Run. The command holds no other
 * state, so the three get-only properties are all the handler can use.
 */
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetChartObjectStaticFontStyleCommand
{
	public SetChartObjectStaticFontStyleCommand( PageObjectKey pageObjectKey, IStaticCustomizationTarget target, FontStyle fontStyle )
	{
		FontStyle = fontStyle;
		PageObjectKey = pageObjectKey;
		// Of the three arguments only the target is checked, so a null target throws
		// ArgumentNullException when the command is built, not later inside the process.
		Target = target ?? throw new ArgumentNullException( nameof( target ) );
	}

	public FontStyle FontStyle { get; }
	public PageObjectKey PageObjectKey { get; }
	public IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric( "B9BF2F10-BD6A-4020-B8C2-A6FDC5335718" )]
[RequiredLicenseCapability( LicenseCapability.Edit )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetChartObjectStaticFontStyleCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetChartObjectStaticFontStyleCommandHandler :
	ICommandHandler<SetChartObjectStaticFontStyleCommand, ICommandContext>
{
	public void Execute( SetChartObjectStaticFontStyleCommand command, ICommandContext ctx )
	{
		var process = new Processes.ProjectProcesses.ChangePageObjectProcess<ChartObject>(
			command.PageObjectKey,
			new Processes.PageObjectProcesses.SetChartObjectStaticFontStyleProcess( command.FontStyle, command.Target ) );

		ctx.Run( process );
	}
}
