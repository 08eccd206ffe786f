/*
 * Turns a request to show or hide a Gantt label into a process that runs against one Gantt page
 * object. For date-axis granularity targets, it builds a nested structure update that toggles the
 * chosen level and sets axis separators and shading to automatic. Every other target goes through
 * a single label visibility process.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

using System;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Target selects which label is affected; Visible true shows it and false hides it.
    /// </summary>
    public sealed record SetGanttLabelVisibilityCommand(
        PageObjectKey PageObjectKey,
        IStaticCustomizationTarget Target,
        bool Visible);

    [VisualizeProgress]
    [TrackMetric("{072C800E-1FBA-479A-A52E-BEE85B5E4B1C}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttLabelVisibilityCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetGanttLabelVisibilityCommandHandler
        : ICommandHandler<SetGanttLabelVisibilityCommand, ICommandContext>
    {
        /// <summary>
        /// Maps the target's axis level to the process that toggles that level, passing each one
        /// the command's Visible flag. A level other than Day, Weeks, Month, Quarters or Year
        /// throws ArgumentException. That happens while Execute is still building its process tree,
        /// so nothing reaches the context in that case.
        /// </summary>
        private IProcess<Plotting.DateAxisGranularity, Plotting.DateAxisGranularity> ResolveGranularityProcess(
            SetGanttLabelVisibilityCommand command,
            GanttAxisLabelGranularityCustomizationTarget customizationTarget)
        {
            // Casting the first arm to the interface gives the switch expression that type, so the
            // later arms, each a different concrete class, convert to it.
            var process = customizationTarget.Granularity switch
            {
                var level when level == Plotting.DateAxisLevel.Day => (IProcess<Plotting.DateAxisGranularity, Plotting.DateAxisGranularity>)new SetGanttDateAxisDaysGranularityProcess(command.Visible),
                var level when level == Plotting.DateAxisLevel.Weeks => new SetGanttDateAxisWeeksGranularityProcess(command.Visible),
                var level when level == Plotting.DateAxisLevel.Month => new SetGanttDateAxisMonthsGranularityProcess(command.Visible),
                var level when level == Plotting.DateAxisLevel.Quarters => new SetGanttDateAxisQuartersGranularityProcess(command.Visible),
                var level when level == Plotting.DateAxisLevel.Year => new SetGanttDateAxisYearGranularityProcess(command.Visible),

                var granularity => throw new ArgumentException($"No process implementation for {granularity}")
            };
            return process;
        }

        public void Execute(
            SetGanttLabelVisibilityCommand command,
            ICommandContext commandContext)
        {
            // Only granularity targets take the axis-structure path, and the pattern match also
            // hands the typed target to the resolver.
            if (command.Target is GanttAxisLabelGranularityCustomizationTarget customizationTarget)
            {
                // The level toggle is grouped with the separator and shade auto processes, so
                // every visibility change on a granularity level also sets separators and shading
                // to automatic.
                commandContext.Run(
                    ChangePageObjectProcess.Create<GanttObject>(
                      command.PageObjectKey,
                      new SetGanttStructureProcess(
                          new SetGanttDateAxisGranularityLevelsProcess(
                              CompositeProcess.Create<Plotting.DateAxisGranularity>(
                                  [
                                      ResolveGranularityProcess(command, customizationTarget),
                                      new SetGanttAxisGranularitySeparatorAutoProcess(),
                                      new SetGanttAxisGranularityShadeAutoProcess(),
                                  ])))));
            }
            else
            {
                commandContext.Run(
                    ChangePageObjectProcess.Create<GanttObject>(
                      command.PageObjectKey,
                      new SetGanttObjectLabelVisibilityProcess(command.Target, command.Visible)));
            }
        }
    }
}
