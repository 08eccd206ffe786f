/*
 * Base toggle for a plot's total labels. It reads its state from the page object's syntax package
 * and, when switched, sends a SetLabelVisibilityCommand against all total labels of the plot
 * definition. Subclasses only supply the keys and the command container.
 */
using System;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	/// <summary>
	/// Shows or hides every total label of a plot; it is on while the plot has any total label.
	/// </summary>
	public abstract class AllTotalLabelsToggleVM : FloaterToggleVM
	{
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly PageObjectKey _pageObjectKey;
		private readonly PlotDefinitionKey _plotDefinitionKey;

		protected AllTotalLabelsToggleVM(PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
		{
			_plotDefinitionKey = plotDefinitionKey;
			_pageObjectKey = pageObjectKey;
			// Only the command container is checked for null; a missing container fails here
			// rather than on the first click.
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			TooltipDisabled = "Add total labels";
			TooltipEnabled = "Remove total labels";
		}

		protected override void ExecuteDisabled()
		{
			// Each command gets a new all-total-labels target, so hiding and showing always cover
			// every total label of the plot, never just the selected ones.
			_commands.Bake(new SetLabelVisibilityCommand(false, new AllTotalLabelsCustomizationTarget(), _plotDefinitionKey)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			_commands.Bake(new SetLabelVisibilityCommand(true, new AllTotalLabelsCustomizationTarget(), _plotDefinitionKey)).Execute();
		}

		/// <summary>
		/// Returns null, an undetermined state, when the result has no page object for this key;
		/// otherwise it is on as soon as a single total label is found, so a plot with one label
		/// out of ten reads as on.
		/// </summary>
		protected override bool? ParseResult(ProjectResult result)
		{
			var pageObject = result.FindPageObjectResult<IModifiablePageObjectResult>(_pageObjectKey);
			if (!pageObject.HasValue)
				return null;

			return pageObject.Value.Package.FindBySelector(new TotalLabelSelector()).Any();
		}
	}
}
