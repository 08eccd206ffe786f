/*
 * Hides an axis within the named plot definition by running a single composite process. That
 * process sets the target's static line thickness to zero and sets label placement to none on the
 * matching label target.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteAxisHistoryCommandHandler : IHistoryCommandHandler<DeleteAxisHistoryCommand>
	{
		/// <summary>
		/// A single value axis maps to its label target by axis key, and a category axis maps to
		/// the all-category-label target. Any other target maps to itself.
		/// </summary>
		private IStaticCustomizationTarget GetLabelTarget(IStaticCustomizationTarget target)
		{
			switch (target)
			{
				case SingleValueAxisCustomizationTarget svc:
					return new ValueAxisLabelCustomizationTarget(svc.ValueAxisKey);
				case CategoryAxisCustomizationTarget cac:
					return new AllCategoryLabelCustomizationTarget();
				default:
					return target;
			}
		}

		public void Execute(DeleteAxisHistoryCommand command, IHistoryCommandContext ctx)
		{
			IStaticCustomizationTarget labelTarget = GetLabelTarget(command.Target);

			ctx.Run(
				new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
					CompositeProcess.Create(
						new SetStaticLineThicknessProcess(0, command.Target),
						new SetLabelPlacementProcess(LabelPlacementNone.Instance, labelTarget))
				));
		}
	}
}
