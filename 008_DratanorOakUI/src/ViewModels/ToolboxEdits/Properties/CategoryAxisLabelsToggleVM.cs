using System.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using SetLabelPlacementCommand = Dratanor.Oak.Core.Commands.SetLabelPlacementCommand;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the category labels of one plot, as the chart's context menu switches them:
    /// showing places them outside on all sides, hiding sets their placement to none.
    /// </summary>
    public sealed class CategoryAxisLabelsToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private PlotDefinitionKey? _plotDefinitionKey;

        public CategoryAxisLabelsToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _commands = commands;

            TooltipDisabled = "Add category labels";
            TooltipEnabled = "Remove category labels";
        }

        protected override void ExecuteDisabled() => SetPlacement(LabelPlacementNone.Instance);

        protected override void ExecuteEnabled() => SetPlacement(AxisLabelPlacementOutside.All);

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
            Set(pageObjectKey);
        }

        /// <summary>
        /// On as soon as one category label is present, since hidden labels leave none behind.
        /// </summary>
        protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            return pageObjectResult.Package.FindBySelector(new AnnotationTypeSelector<CategoryLabelAnnotation>()).Any();
        }

        private void SetPlacement(ILabelPlacement placement)
        {
            if (_plotDefinitionKey == null)
            {
                return;
            }

            _commands.Bake(new SetLabelPlacementCommand(placement, new AllCategoryLabelCustomizationTarget(), _plotDefinitionKey.Value)).Execute();
        }
    }
}
