/*
 * Drives a small checkmark toggle for the shading of the quarters level on a Gantt chart's date
 * axis. Set passes the base class the page object key and two baked
 * SetGanttAxisGranularityQuartersShadeCommand instances: the one with ShowShade true comes first
 * and the one with false comes second. UpdateState reports the quarters level's current Shade
 * flag.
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
    public sealed class GanttAxisGranularityQuartersShadeToggleVM
        : SmallCheckmarkToggleVM, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public GanttAxisGranularityQuartersShadeToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands) : base(resultInspector, "Hide shade", "Show shade")
        {
            _commands = commands;
        }

        public void Set(PageObjectKey pageObjectKey)
        {
            // Both commands are baked for the key given in this call.
            Set(
                pageObjectKey,
                _commands.Bake(new SetGanttAxisGranularityQuartersShadeCommand(ShowShade: true, pageObjectKey)),
                _commands.Bake(new SetGanttAxisGranularityQuartersShadeCommand(ShowShade: false, pageObjectKey)));
        }

        protected override bool? UpdateState(GanttObjectResult pageObjectResult)
        {
            return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Quarters.Shade;
        }
    }
}
