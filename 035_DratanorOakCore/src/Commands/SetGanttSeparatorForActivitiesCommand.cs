/*
 * Adds or removes separators for a set of Gantt activities. Before any change is made, Execute
 * asks the style inspector to preview a swimlane separator style for each activity key. It then
 * hands those styles, the add flag and a swimlane key generator to a process that runs on the
 * Gantt page object.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed record SetGanttSeparatorForActivitiesCommand(PageObjectKey PageObjectKey, ImmutableArray<StructureDimensionKey> ActivityKeys, bool AddSeparator);

    [VisualizeProgress]
    [TrackMetric("{E9DDD4CA-B99E-4CF6-9A24-BF6C4D87340A}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttSeparatorForActivitiesCommand, ICommandContext>))]
    public sealed class SetGanttSeparatorForActivitiesCommandHandler : ICommandHandler<SetGanttSeparatorForActivitiesCommand, ICommandContext>
    {
        private readonly IGanttStyleInspector _ganttStyleInspector;
        /// <summary>
        /// The handler does not use the generator itself; it only passes it on to the separator
        /// process.
        /// </summary>
        private readonly IUniqueKeyGenerator<GanttSwimlaneKey> _swimlaneKeyGenerator;

        public SetGanttSeparatorForActivitiesCommandHandler(IUniqueKeyGenerator<GanttSwimlaneKey> swimlaneKeyGenerator, IGanttStyleInspector ganttStyleInspector)
        {
            _swimlaneKeyGenerator = swimlaneKeyGenerator;
            _ganttStyleInspector = ganttStyleInspector;
        }

        public void Execute(SetGanttSeparatorForActivitiesCommand command, ICommandContext commandContext)
        {
            // ToDictionary throws ArgumentException on a repeated key, so ActivityKeys must list
            // each activity at most once. An empty array gives an empty dictionary. The styles are
            // previewed before the process runs.
            var separatorStyles = command.ActivityKeys.ToDictionary(o => o,
                o => _ganttStyleInspector.PreviewSwimlaneSeparatorStyle(command.PageObjectKey, o));

            commandContext.Run(ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey,
                new SetGanttActivitiesSeparatorProcess(separatorStyles, command.AddSeparator, _swimlaneKeyGenerator)));
        }
    }
}
