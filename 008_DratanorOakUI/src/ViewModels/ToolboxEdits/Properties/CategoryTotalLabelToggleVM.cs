/*
 * Base toggle for total labels on one category, on a set of categories, or on every category of a
 * plot. The target given at construction sets the scope twice. GetTotalLabelTarget maps it to
 * total-label targets for the visibility command that both execute overrides bake and run.
 * ParseResult maps it to a matching selector and reports whether the page object's package
 * contains any node that the selector finds. A missing page object gives null, meaning the state
 * is unknown.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public abstract class CategoryTotalLabelToggleVM : FloaterToggleVM
	{
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly PlotDefinitionKey _plotDefinitionKey;
		private readonly IStaticCustomizationTarget _target;
		private readonly PageObjectKey _pageObjectKey;

		public CategoryTotalLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		)
		{
			_target = target ?? throw new ArgumentNullException(nameof(target));
			_plotDefinitionKey = plotDefinitionKey;
			_pageObjectKey = pageObjectKey;
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			TooltipDisabled = "Add total label";
			TooltipEnabled = "Remove total label";
		}

		/// <summary>
		/// Point and single-marker targets map to their own category, and any other type falls back
		/// to all total labels. For example, a composite of two points in one category gives a
		/// composite of two identical category targets, because no duplicates are removed here.
		/// </summary>
		private IStaticCustomizationTarget GetTotalLabelTarget()
		{
			switch (_target)
			{
				case DataPointCustomizationTarget pointTarget:
					return new CategoryTotalLabelCustomizationTarget(pointTarget.CategoryKey);

				case CompositeCustomizationTarget composite:
					var targets = new System.Collections.Generic.List<IStaticCustomizationTarget>();

					foreach (var target in composite.Targets)
					{
						// Only point members of a composite are mapped; markers and other members
						// are skipped. A composite with no point members gives an empty composite.
						if (!(target is DataPointCustomizationTarget t)) continue;

						targets.Add(new CategoryTotalLabelCustomizationTarget(t.CategoryKey));
					}

					return new CompositeCustomizationTarget(targets.ToImmutableArray());

				case SingleMarkerCustomizationTarget markerTarget:
					return new CategoryTotalLabelCustomizationTarget(markerTarget.CategoryKey);

				default:
					return new AllTotalLabelsCustomizationTarget();
			}
		}

		/// <summary>
		/// The target is rebuilt from _target on each call, and the only difference from
		/// ExecuteEnabled is the false visibility flag.
		/// </summary>
		protected override void ExecuteDisabled()
		{
			_commands
				.Bake(
					new SetLabelVisibilityCommand(
						false,
						GetTotalLabelTarget(),
						_plotDefinitionKey
					)
				)
				.Execute();
		}

		protected override void ExecuteEnabled()
		{
			_commands
				.Bake(
					new SetLabelVisibilityCommand(
						true,
						GetTotalLabelTarget(),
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

			if (!pageObject.HasValue)
			{
				return null;
			}

			// This mirrors GetTotalLabelTarget. For composites, the point categories are
			// de-duplicated, and one selector per category is passed to AnySelector.Create.
			var selector = _target switch
			{
					SingleMarkerCustomizationTarget singleMarkerCustomizationTarget => (ISyntaxNodeSelector)new CategoryTotalLabelSelector(singleMarkerCustomizationTarget.CategoryKey),
					DataPointCustomizationTarget dataPointCompositeCustomizationTarget => new CategoryTotalLabelSelector(dataPointCompositeCustomizationTarget.CategoryKey),
					CompositeCustomizationTarget compositeCustomizationTarget => compositeCustomizationTarget.Targets.OfType<DataPointCustomizationTarget>().Select(x => x.CategoryKey).Distinct()
						.Select(x => new CategoryTotalLabelSelector(x))
						.Pipe(AnySelector.Create),
					_ => new TotalLabelSelector(),
			};

			// Any stops at the first node the selector matches, so a single matching total label
			// reads as enabled.
			return pageObject.Value.Package.FindBySelector(selector)
				.Any();
		}
	}
}
