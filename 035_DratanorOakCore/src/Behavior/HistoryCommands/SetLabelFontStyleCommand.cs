/*
 * Applies a font style to the labels addressed by a static customization target within one plot
 * definition. The handler only wraps a font style process in a process scoped to the command's
 * plot definition and runs it through the context.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class SetLabelFontStyleCommand
	{
		public SetLabelFontStyleCommand(ImmutableFontStyle fontStyle, IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey)
		{
			FontStyle = fontStyle;
			Target = target;
			PlotDefinitionKey = plotDefinitionKey;
		}

		public ImmutableFontStyle FontStyle { get; }

		public PlotDefinitionKey PlotDefinitionKey { get; }

		public IStaticCustomizationTarget Target { get; }
	}

	[TrackMetric("8a199137-046d-49b7-adcf-6f6c3afc9ef1")]
	[VisualizeProgress]
	public sealed class SetLabelFontStyleCommandHandler : ICommandHandler<SetLabelFontStyleCommand, ICommandContext>
	{
		public void Execute(SetLabelFontStyleCommand command, ICommandContext commandContext)
		{
			// The target is used as given, with no mapping from an axis to its labels like the one
			// in axis deletion, so the caller must pass a label target directly.
			commandContext.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new SetLabelFontStyleProcess(command.FontStyle, command.Target)));
		}
	}
}
