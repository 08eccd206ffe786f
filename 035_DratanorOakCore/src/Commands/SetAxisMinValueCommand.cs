/*
 * Handles setting one value axis's minimum, in the same way as the maximum-value handler. A
 * ChangePlotDefinitionProcess for the plot definition wraps a SetAxisMinValueProcess built from
 * the axis key and value. The handler performs no validation.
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
using Dratanor.Oak.Core.Enums;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Like the maximum command, Value bundles the number with an AxisValueMode rather than a bare
	/// double.
	/// </summary>
	public record SetAxisMinValueCommand(PlotDefinitionKey PlotDefinitionKey, ValueAxisKey AxisKey, ModableValue<double, AxisValueMode> Value);

	[RequiredLicenseCapability(LicenseCapability.Edit)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAxisMinValueCommand, ICommandContext>), false, "CommandHandlers", null)]
	public sealed class SetAxisMinValueCommandHandler : ICommandHandler<SetAxisMinValueCommand, ICommandContext>
	{
		public void Execute(SetAxisMinValueCommand command, ICommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new SetAxisMinValueProcess(command.AxisKey, command.Value)));
		}
	}
}
