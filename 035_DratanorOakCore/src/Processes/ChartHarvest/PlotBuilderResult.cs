/*
 * Immutable pairing of a plot definition result with the auxiliary results gathered for it; only
 * code inside this assembly can create it or read it.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
	public class PlotBuilderResult
	{
		internal PlotBuilderResult(IPlotDefinitionResult plotDefinitionResult, ImmutableArray<AuxiliaryInternalResult> plotAuxiliaries)
		{
			PlotDefinitionResult = plotDefinitionResult;
			Auxiliaries = plotAuxiliaries;
		}

		internal ImmutableArray<AuxiliaryInternalResult> Auxiliaries { get; }

		internal IPlotDefinitionResult PlotDefinitionResult { get; }
	}
}
