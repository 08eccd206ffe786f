/*
 * Swaps a plot definition inside one page object. The visitor returns page objects whose key
 * differs from the command's plot key untouched, and descends into the matching one through the
 * base visitor. There, any plot definition whose key equals the new definition's key is replaced.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangePlotDefinitionHistoryCommandHandler : IHistoryCommandHandler<ChangePlotDefinitionHistoryCommand>
	{
		public void Execute(ChangePlotDefinitionHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new Process(command.PlotKey, command.PlotDefinition));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly IPlotDefinition _newPlotDefinition;
			private readonly PageObjectKey _pageObjectKey;

			public Process(PageObjectKey pageObjectKey, IPlotDefinition plotDefinition)
			{
				_pageObjectKey = pageObjectKey;
				_newPlotDefinition = plotDefinition;
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObjectKey)
				{
					return pageObject;
				}

				return base.VisitPageObject(pageObject);
			}

			/// <summary>
			/// Returning without calling the base visitor means definitions are never descended
			/// into; a match is replaced whole and a non-match is kept whole.
			/// </summary>
			protected override IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
			{
				if (plotDefinition.Key == _newPlotDefinition.Key)
				{
					return _newPlotDefinition;
				}
				return plotDefinition;
			}
		}
	}
}
