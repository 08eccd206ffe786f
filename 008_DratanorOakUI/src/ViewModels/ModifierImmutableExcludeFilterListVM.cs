/*
 * Exclude variant of the shared filter list editor. It only supplies its tooltip, automation id,
 * placeholder and label texts. The constructor passes its arguments to the base unchanged, and all
 * list behaviour comes from the base.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;

namespace Dratanor.Oak.UI.ViewModels
{
	using Dratanor.Oak.Core.DocumentModel;
	using Dratanor.Oak.Core.Filtering;

	/// <summary>
	/// The <see cref="IFilter" /> collection editor for excluded members.
	/// </summary>
	public sealed class ModifierImmutableExcludeFilterListVM :
		ModifierImmutableFilterListVM
	{
		public ModifierImmutableExcludeFilterListVM(IProjectPipeline projectPipeline, IPageObject pageObject, ImmutableArray<IFilter> filters, IStatefulCommandHandler addCommand, IHighlightPipeline highlightPipeline) : base(projectPipeline, pageObject, filters, addCommand, highlightPipeline)
		{
		}

		public override string ActionTooltip => "Exclude a target for this rule";
		public override string AutomationId => "ExcludeTarget";
		/// <summary>
		/// An empty exclude list is presented as excluding nothing.
		/// </summary>
		public override string EmptyPlaceholder => "Nothing";
		public override string Label => "Excluded";
	}
}
