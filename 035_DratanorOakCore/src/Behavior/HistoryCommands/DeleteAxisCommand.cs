/*
 * Removes an axis from view by setting its line thickness to zero and turning off placement of its
 * labels. Both steps run as one composite process scoped to a plot definition. The axis line and
 * its labels are addressed by different customization targets, so the handler first maps the axis
 * target to its label target.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteAxisCommand
	{
		public DeleteAxisCommand(IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
		{
			Target = target ?? throw new ArgumentNullException(nameof(target));
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }

		public IStaticCustomizationTarget Target { get; }
	}


	[TrackMetric("60a58470-295f-43b7-a990-249480e861ce")]
	[VisualizeProgress]
	public sealed class DeleteAxisCommandHandler : ICommandHandler<DeleteAxisCommand, ICommandContext>
	{
		/// <summary>
		/// A single value axis maps to the label target of the same axis key, and a category axis
		/// maps to all category labels. Any other target is passed through, so the line and the
		/// labels then share one target.
		/// </summary>
		private IStaticCustomizationTarget GetLabelTarget(IStaticCustomizationTarget target)
		{
			switch (target)
			{
				case SingleValueAxisCustomizationTarget axis:
					return new ValueAxisLabelCustomizationTarget(axis.ValueAxisKey);
				case CategoryAxisCustomizationTarget _:
					return new AllCategoryLabelCustomizationTarget();
				default:
					return target;
			}
		}

		public void Execute(DeleteAxisCommand command, ICommandContext ctx)
		{
			var labelTarget = GetLabelTarget(command.Target);

			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create(
				new SetStaticLineThicknessProcess(0, command.Target),
				new SetLabelPlacementProcess(LabelPlacementNone.Instance, labelTarget))
			));
		}
	}
}
