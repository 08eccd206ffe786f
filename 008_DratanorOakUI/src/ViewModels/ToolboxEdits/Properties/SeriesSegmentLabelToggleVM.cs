using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	/// <summary>
	/// Shows or hides the segment labels of the targeted series (all series when the target names
	/// none); it is on while any of those labels exists.
	/// </summary>
	public abstract class SeriesSegmentLabelToggleVM : FloaterToggleVM
	{
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly PageObjectKey _pageObjectKey;
		private readonly PlotDefinitionKey _plotDefinitionKey;
		private readonly IStaticCustomizationTarget _labelTarget;

		protected SeriesSegmentLabelToggleVM(IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
		{
			if (target == null) throw new ArgumentNullException(nameof(target));
			_labelTarget = GetLabelTarget(target);
			_plotDefinitionKey = plotDefinitionKey;
			_pageObjectKey = pageObjectKey;
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			TooltipDisabled = "Add segment labels";
			TooltipEnabled = "Remove segment labels";
		}

		/// <summary>
		/// The labels of the series the target names: a series or a data point stands for its
		/// series, a composite for each of its parts.
		/// </summary>
		private static IStaticCustomizationTarget GetLabelTarget(IStaticCustomizationTarget target)
		{
			return target switch
			{
				SeriesCustomizationTarget series => new SeriesLabelCustomizationTarget(series.SeriesKey),
				DataPointCustomizationTarget point => new SeriesLabelCustomizationTarget(point.SeriesKey),
				CompositeCustomizationTarget composite => new CompositeCustomizationTarget(composite.Targets.Select(GetLabelTarget).Distinct().ToImmutableArray()),
				_ => new AllSeriesLabelCustomizationTarget(),
			};
		}

		protected override void ExecuteDisabled()
		{
			_commands.Bake(new SetLabelVisibilityCommand(false, _labelTarget, _plotDefinitionKey)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			_commands.Bake(new SetLabelVisibilityCommand(true, _labelTarget, _plotDefinitionKey)).Execute();
		}

		protected override bool? ParseResult(ProjectResult result)
		{
			var pageObject = result.FindPageObjectResult<IModifiablePageObjectResult>(_pageObjectKey);
			if (!pageObject.HasValue)
				return null;

			return pageObject.Value.Package.FindBySelector(_labelTarget.GetSelector()).Any();
		}
	}
}
