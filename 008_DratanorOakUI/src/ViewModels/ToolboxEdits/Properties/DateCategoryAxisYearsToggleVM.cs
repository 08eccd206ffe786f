/*
 * Shows or hides the year level of a date category axis's labels; the base toggle handles the
 * level passed in, and this type only fixes that level and its tooltips.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the years level of a date category axis's labels.
    /// </summary>
    public sealed class DateCategoryAxisYearsToggleVM : DateCategoryAxisLevelToggleVM, IInjectableViewModel, IViewable
    {
        public DateCategoryAxisYearsToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(DateAxisLevel.Year, resultInspector, commands)
        {
            // While years are shown, the tooltip offers to hide them, and while they are hidden it
            // offers to show them.
            TooltipEnabled = "Hide years";
            TooltipDisabled = "Show years";
        }
    }
}
