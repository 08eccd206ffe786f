/*
 * Category axis tick mark toggle for one plot: Set keeps the plot definition key and hands the
 * page object key to the base, which calls UpdateState with its results. The state is read from
 * the plot definition, which is looked up by key through the result inspector, and switching bakes
 * a command that sets the axis tick mark position on that definition.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the tick marks of one plot's category axis, switching between none and outside.
    /// </summary>
    public sealed class CategoryAxisTickmarkToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Null until Set; before that the toggle reads as off and clicks do nothing.
        /// </summary>
        private PlotDefinitionKey? _plotDefinitionKey;

        public CategoryAxisTickmarkToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _resultInspector = resultInspector;
            _commands = commands;

            TooltipDisabled = "Add tickmarks";
            TooltipEnabled = "Remove tickmarks";
        }

        /// <summary>
        /// Switching on always sets Outside, whatever position was used before, so switching off
        /// and back on turns any other position into Outside.
        /// </summary>
        protected override void ExecuteDisabled() => SetTickmarks(TickmarkPosition.None);

        protected override void ExecuteEnabled() => SetTickmarks(TickmarkPosition.Outside);

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
            Set(pageObjectKey);
        }

        /// <summary>
        /// Any position other than none counts as on; a plot without a category axis reads as off.
        /// </summary>
        protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            // Before Set this returns false (off), where the other toggles here return null.
            if (_plotDefinitionKey == null)
            {
                return false;
            }

            // The passed result is not used; the plot definition is looked up by key, and the cast
            // is null for a definition with no category axis.
            var plotDefinition = _resultInspector.FindPlotDefinition(_plotDefinitionKey.Value)?.PlotDefinition as IPlotDefinitionWithCategoryAxis;
            return plotDefinition != null && plotDefinition.CategoryAxis.TickmarkPosition != TickmarkPosition.None;
        }

        private void SetTickmarks(TickmarkPosition position)
        {
            if (_plotDefinitionKey == null)
            {
                return;
            }

            _commands.Bake(new SetCategoryAxisTickmarkPositionCommand(position, _plotDefinitionKey.Value)).Execute();
        }
    }
}
