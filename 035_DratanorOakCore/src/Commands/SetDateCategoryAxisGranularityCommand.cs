using Dratanor.Analytics;
using Dratanor.History;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Represents a command to set the date-category axis granularity on a plot definition.
	/// </summary>
	public sealed record SetDateCategoryAxisGranularityCommand(
		PlotDefinitionKey PlotDefinitionKey,
		IDateCategoryAxisGranularity Granularity);

	/// <summary>
	/// Handles <see cref="SetDateCategoryAxisGranularityCommand"/> by delegating to
	/// <see cref="SetDateCategoryAxisGranularityProcess"/> wrapped in a
	/// <see cref="ChangePlotDefinitionProcess"/>.
	/// </summary>
	[VisualizeProgress]
	[TrackMetric("{3D4829D6-77D6-45A0-AF16-D0B869560F6F}")]
	[RequiredLicenseCapability(LicenseCapability.Edit)]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetDateCategoryAxisGranularityCommand, ICommandContext>), false, "CommandHandlers", null)]
	public sealed class SetDateCategoryAxisGranularityCommandHandler : ICommandHandler<SetDateCategoryAxisGranularityCommand, ICommandContext>
	{
		/// <summary>
		/// Executes the command by running a <see cref="ChangePlotDefinitionProcess"/> that wraps a
		/// <see cref="SetDateCategoryAxisGranularityProcess"/>.
		/// </summary>
		[SuppressMessage("SonarQube", "S3928:Parameter names used into ArgumentException constructors should match an existing one ", Justification = "Bad error checking")]
		public void Execute(SetDateCategoryAxisGranularityCommand command, ICommandContext commandContext)
		{
			// The granularity change is nested inside a plot-definition change process keyed by
			// the command's plot key, so it runs as one edit against that definition rather than
			// touching the definition directly.
			ChangePlotDefinitionProcess changePlotDefinitionProcess = new(
				command.PlotDefinitionKey,
				new SetDateCategoryAxisGranularityProcess(command.Granularity));

			// Running through the command context, not calling the process directly, is what lets
			// the edit take part in the context's execution, including undo history, progress
			// reporting and metric tracking declared on this handler.
			commandContext.Run(changePlotDefinitionProcess);
		}
	}
}
