/*
 * Shows or hides the month level of a date category axis's labels; the base toggle does the work
 * for the level passed in, and this type only fixes that level and its tooltips.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the months level of a date category axis's labels.
    /// </summary>
    public sealed class DateCategoryAxisMonthsToggleVM : DateCategoryAxisLevelToggleVM, IInjectableViewModel, IViewable
    {
        public DateCategoryAxisMonthsToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(DateAxisLevel.Month, resultInspector, commands)
        {
            // Each tooltip names what a click does in that state: hide while shown, show while
            // hidden.
            TooltipEnabled = "Hide months";
            TooltipDisabled = "Show months";
        }
    }
}
