/*
 * Drives a toggle that shows or hides the days level of a Gantt chart's date axis. Set stores the
 * page object key that both execute methods need. ExecuteDisabled sends
 * SetGanttAxisDaysGranularityCommand with Show false and ExecuteEnabled sends it with Show true,
 * each baked and run at once. UpdateState reports the days level's Show flag.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services; 

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class GanttAxisGranularityDaysToggleVM
        : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public GanttAxisGranularityDaysToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands) : base(resultInspector)
        {
            _commands = commands;

            this.TooltipEnabled = "Hide days";
            this.TooltipDisabled = "Show days";
        }

        protected override void ExecuteDisabled()
        {
            // Without a key from Set no page object is targeted, so nothing is sent.
            if (!_pageObjectKey.HasValue)
                return;

            _commands
                .Bake(new SetGanttAxisDaysGranularityCommand(Show: false, _pageObjectKey.Value))
                .Execute();
        }

        protected override void ExecuteEnabled()
        {
            // Same guard as ExecuteDisabled: no key means no command.
            if (!_pageObjectKey.HasValue)
                return;

            _commands
                .Bake(new SetGanttAxisDaysGranularityCommand(Show: true, _pageObjectKey.Value))
                .Execute();
        }

        public void Set(PageObjectKey pageObjectKey)
        {
            // Kept in this field because the execute methods read the key only from here.
            _pageObjectKey = pageObjectKey;
            base.Set(pageObjectKey);
        }

        private PageObjectKey? _pageObjectKey;

        protected override bool? UpdateState(GanttObjectResult pageObjectResult)
        {
            return pageObjectResult.GanttObject.Structure.DateAxisSettings.Levels.Days.Show;
        }
    }
}
