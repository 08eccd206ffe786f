/*
 * Base toggle that turns series labels on or off for a whole plot. The two execute overrides each
 * bake an enable or disable command, keyed only by the stored plot key, through the command
 * container and run it at once. ParseResult reads a project result back into the toggle state:
 * null when the page object is missing, otherwise whether any Default-type series label exists.
 * Subclasses only pass their keys through and may replace the tooltip texts.
 */
using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public abstract class AllSeriesLabelsToggleVM : FloaterToggleVM
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		private readonly PlotDefinitionKey _plotDefinitionKey;

		private readonly PageObjectKey _pageObjectKey;

		public AllSeriesLabelsToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
			)
		{
			_plotDefinitionKey = plotDefinitionKey;
			_pageObjectKey = pageObjectKey;
			// Only the command container is null-checked; both keys are stored as given.
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));

			TooltipDisabled = "Add segment labels";
			TooltipEnabled = "Remove segment labels";
		}

		protected override void ExecuteDisabled()
		{
			
			_commands
				.Bake(
					new DisableSeriesLabelsCommand(
						_plotDefinitionKey
					)
				)
				.Execute();
		}

		protected override void ExecuteEnabled()
		{
			_commands
				.Bake(
					new EnableSeriesLabelsCommand(
						_plotDefinitionKey
					)
				)
				.Execute();
		}

		protected override bool? ParseResult(ProjectResult result)
		{
			var pageObject = result.FindPageObjectResult<IModifiablePageObjectResult>(
				_pageObjectKey
			);

			// Null means the state is unknown, not off, when this result holds no such page
			// object.
			if (!pageObject.HasValue)
			{
				return null;
			}

			// True when at least one series label of the Default type, the one the enable and
			// disable commands switch, exists; external, full and scatter labels alone give false.
			return pageObject.Value.Package
				.FindBySelector(
					new AnnotationTypeSelector<SeriesLabelAnnotation>()
				)
				.Select(path => path.Current.Annotation)
				.OfType<SeriesLabelAnnotation>()
				.Where(segmentLabel => segmentLabel.Type == SeriesLabelType.Default)
				.Any();
		}
	}
}
