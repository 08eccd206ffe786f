/*
 * Immutable command that carries a clustered chart's gap size, a double paired with a
 * SizeSettingMode inside a ModableValue, together with the PlotDefinitionKey of the plot it
 * targets; the constructor stores both as given.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.WebApi.Models;
using Grunt.Api.Client;
using Microsoft.Extensions.DependencyInjection;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetClusteredChartGapValueCommand
{
	public SetClusteredChartGapValueCommand( ModableValue<double, SizeSettingMode> gapSize, PlotDefinitionKey plotDefinitionKey )
	{
		GapSize = gapSize;
		PlotDefinitionKey = plotDefinitionKey;
	}

	public ModableValue<double, SizeSettingMode> GapSize { get; }
	public PlotDefinitionKey PlotDefinitionKey { get; }
}
