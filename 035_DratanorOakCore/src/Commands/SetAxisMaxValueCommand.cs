/*
 * Handles setting one value axis's maximum. It runs a ChangePlotDefinitionProcess scoped to the
 * plot definition, which wraps a SetAxisMaxValueProcess for the axis. The handler holds no state
 * and forwards the command's values unchanged.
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
using Dratanor.Oak.Core.Enums;
using Dratanor.WebApi.Models;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Value pairs the number with an AxisValueMode, so the mode reaches the process together with
	/// the number.
	/// </summary>
	public record SetAxisMaxValueCommand(PlotDefinitionKey PlotDefinitionKey, ValueAxisKey AxisKey, ModableValue<double, AxisValueMode> Value);

	[RequiredLicenseCapability(LicenseCapability.Edit)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAxisMaxValueCommand, ICommandContext>), false, "CommandHandlers", null)]
	public sealed class SetAxisMaxValueCommandHandler : ICommandHandler<SetAxisMaxValueCommand, ICommandContext>
	{
		public void Execute(SetAxisMaxValueCommand command, ICommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new SetAxisMaxValueProcess(command.AxisKey, command.Value)));
		}
	}
}
