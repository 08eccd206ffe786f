/*
 * Date category axis toggle fixed to the day level; the shared date level toggle supplies the
 * state and the commands, and only the tooltips are set here.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the days level of a date category axis's labels.
    /// </summary>
    public sealed class DateCategoryAxisDaysToggleVM : DateCategoryAxisLevelToggleVM, IInjectableViewModel, IViewable
    {
        public DateCategoryAxisDaysToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(DateAxisLevel.Day, resultInspector, commands)
        {
            TooltipEnabled = "Hide days";
            TooltipDisabled = "Show days";
        }
    }
}
