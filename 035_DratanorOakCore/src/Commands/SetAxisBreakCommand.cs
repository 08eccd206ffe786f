/*
 * Handles a request to set an axis break on one value axis. It runs a
 * ChangeValueAxisSettingsProcess, keyed by the axis, that wraps a SetAxisBreakProcess carrying the
 * break key, the ratio and a configuration flag. The handler's only state is the injected
 * configuration.
 */
using Dratanor.Library.Extensions;

using Microsoft.Extensions.DependencyInjection;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;
using Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Oak.Core.Plotting;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Commands
{
    using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
    using ChangeValueAxisSettingsProcess = Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses.ChangeValueAxisSettingsProcess;
	public record SetAxisBreakCommand(ValueAxisKey ValueAxisKey, AxisBreakKey AxisBreakKey, double Ratio);


	[VisualizeProgress]
	[TrackMetric("826a696a-0458-4629-930c-1fb6603fc4de")]
	[RequiredLicenseCapability(LicenseCapability.Edit)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAxisBreakCommand, ICommandContext>), false, "CommandHandlers", null)]
	public sealed class SetAxisBreakCommandHandler(IConfiguration configuration) : ICommandHandler<SetAxisBreakCommand, ICommandContext>
	{
		private readonly IConfiguration _configuration = configuration;

		public void Execute(SetAxisBreakCommand command, ICommandContext ctx)
		{
			// The flag is looked up on every call rather than stored at construction, and the
			// inner process receives it unchanged.
			var isEnabled = _configuration.IsEnabled("AxisBreak20");
			ctx.Run(new ChangeValueAxisSettingsProcess(command.ValueAxisKey,
				new SetAxisBreakProcess(command.AxisBreakKey, command.Ratio, isEnabled)));
		}
	}
}
