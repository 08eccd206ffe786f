/*
 * Declares a sealed subclass of GanttLabelToggleVM that adds no members, only the
 * IInjectableViewModel and IViewable interfaces.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using Dratanor.UI;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class GanttBracketLabelToggleVM : GanttLabelToggleVM, IInjectableViewModel, IViewable
    {
        #region Construction / Destruction

        /// <summary>
        /// Passes both dependencies unchanged to the base constructor, so all behaviour comes from
        /// GanttLabelToggleVM.
        /// </summary>
        public GanttBracketLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector, commands)
        {
        }

        #endregion
    }
}
