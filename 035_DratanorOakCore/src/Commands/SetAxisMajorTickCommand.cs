/*
 * Handles a major-tick change for one value axis. It runs a ChangePlotDefinitionProcess, keyed by
 * the plot definition, that wraps a SetAxisMajorTickProcess for the axis and value. The handler is
 * stateless and checks none of the inputs here.
 */
using Dratanor.Library.Extensions;

using Microsoft.Extensions.DependencyInjection;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Oak.Core.Modification;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Value is a ModableValue&lt;double&gt; with no second type argument, unlike the min and max
	/// commands.
	/// </summary>
	public record SetAxisMajorTickCommand(PlotDefinitionKey PlotDefinitionKey, ValueAxisKey AxisKey, ModableValue<double> Value);

	[RequiredLicenseCapability(LicenseCapability.Edit)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAxisMajorTickCommand, ICommandContext>), false, "CommandHandlers", null)]
	public sealed class SetAxisMajorTickCommandHandler : ICommandHandler<SetAxisMajorTickCommand, ICommandContext>
	{
		public void Execute(SetAxisMajorTickCommand command, ICommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new SetAxisMajorTickProcess(command.AxisKey, command.Value)));
		}
	}
}
