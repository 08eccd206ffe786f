using System;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	/// <summary>
	/// Shows or hides the labels of one type, of one series or, without a series, of every series
	/// of a plot; it is on while the plot has such a label.
	/// </summary>
	public abstract class AllLabelOfTypeToggleVM : FloaterToggleVM
	{
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly PageObjectKey _pageObjectKey;
		private readonly PlotDefinitionKey _plotDefinitionKey;
		private readonly IStaticCustomizationTarget _target;

		protected AllLabelOfTypeToggleVM(SeriesKey? seriesKey, SeriesLabelType type, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
		{
			_plotDefinitionKey = plotDefinitionKey;
			_pageObjectKey = pageObjectKey;
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			_target = seriesKey.HasValue
				? new SeriesLabelCustomizationTarget(seriesKey.Value, type)
				: new SeriesLabelOfTypeCustomizationTarget(type);
		}

		/// <summary>
		/// The series a target names (the series or its labels); any other target gives none.
		/// </summary>
		protected static SeriesKey? FromTarget(IStaticCustomizationTarget target) => target switch
		{
			SeriesCustomizationTarget series => series.SeriesKey,
			SeriesLabelCustomizationTarget seriesLabel => seriesLabel.SeriesKey,
			_ => null,
		};

		protected override void ExecuteDisabled()
		{
			_commands.Bake(new SetLabelVisibilityCommand(false, _target, _plotDefinitionKey)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			_commands.Bake(new SetLabelVisibilityCommand(true, _target, _plotDefinitionKey)).Execute();
		}

		protected override bool? ParseResult(ProjectResult result)
		{
			var pageObject = result.FindPageObjectResult<IModifiablePageObjectResult>(_pageObjectKey);
			if (!pageObject.HasValue)
				return null;

			return pageObject.Value.Package.FindBySelector(_target.GetSelector()).Any();
		}
	}
}
