/*
 * Defines an immutable command that carries a FontWeight for a chart object's static text, plus
 * its handler. The handler builds a weight process from the weight and the
 * IStaticCustomizationTarget, nests it in a ChartObject page-object change process for
 * PageObjectKey, and calls the context's Run with it.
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

public sealed class SetChartObjectStaticFontWeightCommand
{
	public SetChartObjectStaticFontWeightCommand( PageObjectKey pageObjectKey, IStaticCustomizationTarget target, FontWeight fontWeight )
	{
		FontWeight = fontWeight;
		PageObjectKey = pageObjectKey;
		// A null target throws ArgumentNullException here; the key and weight are stored as given.
		Target = target ?? throw new ArgumentNullException( nameof( target ) );
	}

	public FontWeight FontWeight { get; }
	public PageObjectKey PageObjectKey { get; }
	public IStaticCustomizationTarget Target { get; }
}

/// <summary>
/// The attributes ask for progress display, a tracked metric, the Edit license capability, and
/// scoped registration against ICommandHandlerBase for this command type.
/// </summary>
[VisualizeProgress]
[TrackMetric( "6A4A53A4-1410-4A3E-8F6D-BF2B97CF05A2" )]
[RequiredLicenseCapability( LicenseCapability.Edit )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<SetChartObjectStaticFontWeightCommand, ICommandContext> ), false, "CommandHandlers", null )]
public sealed class SetChartObjectStaticFontWeightCommandHandler :
	ICommandHandler<SetChartObjectStaticFontWeightCommand, ICommandContext>
{
	public void Execute( SetChartObjectStaticFontWeightCommand command, ICommandContext ctx )
	{
		var process = new Processes.ProjectProcesses.ChangePageObjectProcess<ChartObject>(
			command.PageObjectKey,
			new Processes.PageObjectProcesses.SetChartObjectStaticFontWeightProcess( command.FontWeight, command.Target ) );

		ctx.Run( process );
	}
}
