/*
 * Adds a secondary value axis to one plot definition. The command carries only the plot definition
 * key. The handler draws a fresh axis key from the injected generator and runs the add-axis
 * process inside a process that limits the change to that plot definition.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class AddSecondaryValueAxisCommand
	{
		public AddSecondaryValueAxisCommand(PlotDefinitionKey plotDefinitionKey)
		{
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
	}

	[TrackMetric("917d3f5a-c8eb-43a9-b2cf-ac430f148d7a")]
	[VisualizeProgress]
	public sealed class AddSecondaryValueAxisCommandHandler : ICommandHandler<AddSecondaryValueAxisCommand, ICommandContext>
	{
		private readonly IUniqueKeyGenerator<ValueAxisKey> _keyGenerator;

		public AddSecondaryValueAxisCommandHandler(IUniqueKeyGenerator<ValueAxisKey> keyGenerator)
		{
			_keyGenerator = keyGenerator;
		}

		/// <inheritdoc />
		public void Execute(AddSecondaryValueAxisCommand command, ICommandContext ctx)
		{
			// A new key is drawn on every execution, so running the same command twice asks the
			// generator for two keys.
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new AddSecondaryValueAxisProcess(_keyGenerator.GetNext())));
		}
	}
}
