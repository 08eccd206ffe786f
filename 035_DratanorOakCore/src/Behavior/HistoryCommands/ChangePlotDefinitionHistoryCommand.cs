/*
 * Immutable request pairing the plot page object's key with the new plot definition; a null
 * definition throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangePlotDefinitionHistoryCommand
	{
		public ChangePlotDefinitionHistoryCommand(PageObjectKey plotKey, IPlotDefinition plotDefinition)
		{
			PlotKey = plotKey;
			PlotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
		}

		public IPlotDefinition PlotDefinition { get; }
		public PageObjectKey PlotKey { get; }
	}
}
