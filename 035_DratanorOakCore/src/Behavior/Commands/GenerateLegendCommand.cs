/*
 * Carries the input for adding a legend next to a page object: the UI manager, which must not be
 * null, the source page object and a modifier key. The page object is not checked here.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using System;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;


    public sealed class GenerateLegendCommand
    {
        public GenerateLegendCommand(IUIManager uiManager, IPageObject pageObject, ModifierKey modifierKey)
        {
            this.UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));

            this.PageObject = pageObject;

            this.ModifierKey = modifierKey;
        }

        public ModifierKey ModifierKey { get; }

        public IPageObject PageObject { get; }

        public IUIManager UiManager { get; }
    }
}
