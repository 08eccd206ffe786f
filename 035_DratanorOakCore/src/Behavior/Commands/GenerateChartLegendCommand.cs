/*
 * Adds a legend for one plot of a chart page object as a new page object on the active page.
 * GenerateBounds gives the legend a fixed size of 100 by 200 and places it beside the chart.
 * Execute wraps the new legend in an insert command and runs it through the UI manager's stateful
 * command handler container.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class GenerateChartLegendCommand
	{
		public GenerateChartLegendCommand(IUIManager uiManager, IPageObject pageObject, PlotDefinitionKey plotKey)
		{
			UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
			PageObject = pageObject;
			PlotKey = plotKey;
		}

		public IPageObject PageObject { get; }

		public PlotDefinitionKey PlotKey { get; }

		public IUIManager UiManager { get; }
	}

	public sealed class GenerateChartLegendCommandHandler : ICommandHandler<GenerateChartLegendCommand>
	{
		/// <summary>
		/// When the chart's position carries bounds, the legend's left edge sits on the chart's
		/// right edge and its centre lines up with the chart's vertical centre: for Top 50 and
		/// Height 300, top = 50 + 150 - 100 = 100. Otherwise the legend falls back to the page
		/// origin.
		/// </summary>
		private Rectangle GenerateBounds(GenerateChartLegendCommand command)
		{
			var height = 200;
			var width = 100;

			if (command.PageObject.Position is IBoundsDefinition boundsDefinition)
			{
				double top = boundsDefinition.Bounds.Top + boundsDefinition.Bounds.Height / 2d - height / 2f;

				return new Rectangle(boundsDefinition.Bounds.Right, top, width, height);
			}
			else
			{
				return new Rectangle(0, 0, width, height);
			}
		}

		public void Execute(GenerateChartLegendCommand command)
		{
			// Needs an active page, since reading Value from a null key throws.
			var pageKey = command.UiManager.Window.ActivePageKey!.Value;
			var bounds = GenerateBounds(command);
			// A fresh unique key is made on each run, so running the command twice inserts two
			// separate legends.
			var legendDefinition = ChartLegendObject.Create(PageObjectKey.CreateUnique(), command.PlotKey,
															 CustomPositionDefinition.Create(bounds), command.PageObject.LocalizationInfo);
			// Inserted through the insert command, which records it as a history step, so the new legend can be undone like other edits.
			var historyCommand = new Dratanor.Oak.Core.Commands.InsertPageObjectCommand(pageKey, legendDefinition, Foundation.Maybe<Dratanor.Data.DataServices.IDataService>.Empty, false, ImmutableArray<Dratanor.Oak.Core.Resources.IResourceItem>.Empty);

			command.UiManager.StatefulCommandHandlerContainer.Bake(historyCommand).Execute();
		}
	}
}
