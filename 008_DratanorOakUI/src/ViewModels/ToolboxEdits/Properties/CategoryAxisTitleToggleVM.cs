using System.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the category axis title of one plot. A hidden title has no node in the package,
    /// so the toggle is on while the title's selector finds one.
    /// </summary>
    public sealed class CategoryAxisTitleToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly CategoryAxisTitleCustomizationTarget _target = new CategoryAxisTitleCustomizationTarget();
        private PlotDefinitionKey? _plotDefinitionKey;

        public CategoryAxisTitleToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _commands = commands;

            TooltipDisabled = "Add axis title";
            TooltipEnabled = "Remove axis title";
        }

        protected override void ExecuteDisabled() => SetVisibility(false);

        protected override void ExecuteEnabled() => SetVisibility(true);

        /// <summary>
        /// The plot key is stored before the base Set, which can lead to UpdateState.
        /// </summary>
        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
            Set(pageObjectKey);
        }

        protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            return pageObjectResult.Package.FindBySelector(_target.GetSelector()).Any();
        }

        private void SetVisibility(bool visible)
        {
            // A click before Set has given the plot does nothing.
            if (_plotDefinitionKey == null)
            {
                return;
            }

            _commands.Bake(new SetLabelVisibilityCommand(visible, _target, _plotDefinitionKey.Value)).Execute();
        }
    }
}
