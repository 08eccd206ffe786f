/*
 * Replaces the modifier collection of one page object, found by key, during a walk of the project.
 * The handler wraps the key and collection in a private visitor process and runs it. The visitor
 * returns every other page object unchanged and hands back the result of WithModifiers for the
 * matching one.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetModifiersHistoryCommand {

        /// <summary>
        /// Neither argument is null-checked, so a null collection reaches WithModifiers as is.
        /// </summary>
        public SetModifiersHistoryCommand(PageObjectKey pageobjectKey, ModifierCollection modifiers) {
            PageobjectKey = pageobjectKey;
            Modifiers = modifiers;
        }

        public ModifierCollection Modifiers { get; }
        public PageObjectKey PageobjectKey { get; }
    }



    public sealed class SetModifiersHistoryCommandHandler : IHistoryCommandHandler<SetModifiersHistoryCommand> {

        public void Execute(SetModifiersHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new Process(command.PageobjectKey, command.Modifiers);

            ctx.Run(process);
        }

        private class Process : ProjectVisitorProcess {

            public Process(PageObjectKey pageObjectKey, ModifierCollection modifiers) {
                _pageObjectKey = pageObjectKey;
                _modifiers = modifiers;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject) {
                if (pageObject.Key != _pageObjectKey) {
                    return pageObject;
                }

                var withModifierPageObject = pageObject as IModifiablePageObject;

                // A matching page object that does not implement IModifiablePageObject stops the
                // run with InvalidOperationException instead of being skipped.
                if (!(pageObject is IModifiablePageObject)) {
                    throw new InvalidOperationException("Cannot set Modifier on a PageObject without a modifiers");
                }

                return withModifierPageObject.WithModifiers(_modifiers);
            }


            private readonly ModifierCollection _modifiers;
            private readonly PageObjectKey _pageObjectKey;
        }
    }
}
