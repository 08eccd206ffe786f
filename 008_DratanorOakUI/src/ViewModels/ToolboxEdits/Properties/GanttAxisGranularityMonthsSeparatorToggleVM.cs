/*
 * Drives a small checkmark toggle for the separator of the months level on a Gantt chart's date
 * axis. Set passes the base class the page object key and two baked
 * SetGanttAxisGranularityMonthsSeparatorCommand instances: the one with ShowSeparator true comes
 * first and the one with false comes second. UpdateState reports the months level's current
 * Separator flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services; 

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class GanttAxisGranularityMonthsSeparatorToggleVM
        : SmallCheckmarkToggleVM, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public GanttAxisGranularityMonthsSeparatorToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands) 
            : base(resultInspector, "Hide separator", "Show separator")
        {
            _commands = commands;
        }

        public void Set(PageObjectKey pageObjectKey)
        {
            // Both commands are baked for the key given in this call.
            Set(
                pageObjectKey,
                _commands.Bake(new SetGanttAxisGranularityMonthsSeparatorCommand(ShowSeparator: true, pageObjectKey)),
                _commands.Bake(new SetGanttAxisGranularityMonthsSeparatorCommand(ShowSeparator: false, pageObjectKey)));
        }

        protected override bool? UpdateState(GanttObjectResult pageObjectResult)
        {
            return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Months.Separator;
        }
    }
}
