/*
 * Declares a sealed subtype of GanttLabelToggleVM that adds no members, so all its behavior comes
 * from that base class.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.UI.Services;

    public sealed class GanttMilestoneLabelToggleVM : GanttLabelToggleVM, IInjectableViewModel
    {
        #region Constructors

        /// <summary>
        /// Hands both dependencies unchanged to the base constructor and does no work of its own.
        /// </summary>
        public GanttMilestoneLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector, commands)
        {  
            
        }
        #endregion
    }
}
