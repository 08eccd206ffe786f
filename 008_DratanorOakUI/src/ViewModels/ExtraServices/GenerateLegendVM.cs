/*
 * Exposes a bindable command that generates a legend for one page object. The constructor builds
 * the core command and runs it through the UI manager's stateful handler container. It then wraps
 * the resulting handler in an adapter.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.UI.Adapters;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    public class GenerateLegendVM : ViewModelBase
    {
        public ICommand GenerateLegendCommand { get; }

        public GenerateLegendVM(IUIManager uiManager, DocumentUtilityHub documentUtilityHub, DocumentInteractionHub documentInteractionHub,IPageObject pageObject, ModifierKey modifierKey)
        {
            var coreCommand = new GenerateLegendCommand(uiManager,pageObject,modifierKey);
            // A null uiManager fails here, because its container is read without a check.
            var statefulCommandHandler = uiManager.StatefulCommandHandlerContainer.Bake(
                coreCommand);

            // Execution from the view reaches the core command through the baked handler.
            GenerateLegendCommand = new StatefulCommandAdapter(statefulCommandHandler);
        }
    }
}
