/*
 * Toggles the visibility of the Gantt chart items picked out by a customization target. Set takes
 * both a page object key and the target. The execute methods need both and do nothing if either is
 * missing, and each click bakes a fresh label visibility command carrying true or false.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class GanttBracketShadeToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		private PageObjectKey? _pageObjectKey;
		/// <summary>
		/// Supplies the selector used to find items in UpdateState, and is passed as-is to the
		/// visibility command.
		/// </summary>
		private IStaticCustomizationTarget _target;

		public GanttBracketShadeToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
			: base(resultInspector)
		{
			_commands = commands;
			TooltipEnabled = "Hide shade";
			TooltipDisabled = "Show shade";
		}

		protected override void ExecuteDisabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			if (_target == null)
			{
				return;
			}
			_commands.Bake(new SetGanttLabelVisibilityCommand(_pageObjectKey.Value, _target, false)).Execute();
		}

		protected override void ExecuteEnabled()
		{
			if (_pageObjectKey == null)
			{
				return;
			}
			if (_target == null)
			{
				return;
			}
			_commands.Bake(new SetGanttLabelVisibilityCommand(_pageObjectKey.Value, _target, true)).Execute();
		}

		public void Set(PageObjectKey pageObjectKey, IStaticCustomizationTarget target)
		{
			_pageObjectKey = pageObjectKey;
			_target = target;
			   
			// Both fields are set before the base Set call, so the target is already in place for
			// any state update that call leads to.
			Set(pageObjectKey);
		}

		protected override bool? UpdateState(GanttObjectResult pageObjectResult)
		{
			// Without a target there is no selector, so this returns null rather than false.
			if (_target == null)
			{
				return null;
			}
			// True if at least one matched item resolves its visibility property to true. For
			// example, three matches resolving to false, true and false give true, and no matches
			// at all give false.
			return pageObjectResult.Package
				.FindBySelector(_target.GetSelector())
				.Select(x => pageObjectResult.Package.ResolveValue<bool, VisibilityProperty>(x)).Any(x => x);
		}
	}
}
