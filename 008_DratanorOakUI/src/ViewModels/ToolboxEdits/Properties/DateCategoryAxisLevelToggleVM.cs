using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Base for the toggles that show or hide one level (days, months, years) of a date category
    /// axis's labels. The label command changes only this level; the state is read from the date
    /// axis the plot was arranged with.
    /// </summary>
    public abstract class DateCategoryAxisLevelToggleVM : FloaterToggleVM<IModifiablePageObjectResult>
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly DateAxisLevel _level;
        private readonly IResultInspector _resultInspector;
        private PlotDefinitionKey? _plotDefinitionKey;

        protected DateCategoryAxisLevelToggleVM(DateAxisLevel level, IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _level = level;
            _resultInspector = resultInspector;
            _commands = commands;
        }

        protected override void ExecuteDisabled() => SetVisibility(false);

        protected override void ExecuteEnabled() => SetVisibility(true);

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
            Set(pageObjectKey);
        }

        /// <summary>
        /// A plot that is not arranged on a date axis has no levels, so the toggle reads as off.
        /// </summary>
        protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            if (_plotDefinitionKey == null)
            {
                return false;
            }

            var arrangeData = _resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey.Value).FirstOrDefault();
            var dateAxis = (arrangeData?.Space as ICategoricalPlotSpace)?.CategoryAxis as DateCategoryAxis;
            return dateAxis != null && dateAxis.LabelVisibility.Has(_level);
        }

        private void SetVisibility(bool visible)
        {
            if (_plotDefinitionKey == null)
            {
                return;
            }

            _commands.Bake(new SetLabelVisibilityCommand(visible, new AllCategoryLabelOfLevelCustomizationTarget(_level), _plotDefinitionKey.Value)).Execute();
        }
    }
}
