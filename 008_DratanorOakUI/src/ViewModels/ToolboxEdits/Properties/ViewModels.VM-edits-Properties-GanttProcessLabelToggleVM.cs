/*
 * Declares a second sealed GanttLabelToggleVM subtype that adds nothing, giving processes their
 * own distinct type.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.UI.Services;

    public sealed class GanttProcessLabelToggleVM : GanttLabelToggleVM, IInjectableViewModel
    {
        #region Constructors

        /// <summary>
        /// Only forwards the result inspector and command container to the base constructor.
        /// </summary>
        public GanttProcessLabelToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector, commands)
        {  
            
        }
        #endregion
    }
}
