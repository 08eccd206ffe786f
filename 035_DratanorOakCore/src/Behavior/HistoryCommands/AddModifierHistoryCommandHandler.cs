/*
 * Adds one modifier to a page object, either to its top-level list or inside one of its existing
 * modifier groups. The private process visits page objects and returns every one without the
 * command's key unchanged. It rebuilds the target with a new modifier list and never edits the
 * existing list in place.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddModifierHistoryCommandHandler : IHistoryCommandHandler<AddModifierHistoryCommand>
    {
        public void Execute(AddModifierHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.PageObjectKey, command.Modifier, command.ModifierGroupKey));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly ModifierKey? _modifierGroupKey;
            private readonly IModifier _modifier;
            private readonly PageObjectKey _pageObjectKey;

            public Process(PageObjectKey pageObjectKey, IModifier modifier, ModifierKey? modifierGroupKey)
            {
                _pageObjectKey = pageObjectKey;
                _modifier = modifier;
                _modifierGroupKey = modifierGroupKey;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                // Page objects other than the target pass through as the same instance.
                if (pageObject.Key != _pageObjectKey)
                    return pageObject;

                var modifiablePageObject = pageObject as IModifiablePageObject;
                // The target must be modifiable; otherwise an InvalidOperationException with no
                // message is thrown.
                if (modifiablePageObject == null)
                    throw new InvalidOperationException();

                if (_modifierGroupKey != null)
                {
                    // The group is looked up on the page object by its key.
                    Maybe<IModifier> modifier = modifiablePageObject.FindModifier(_modifierGroupKey.Value);
                    // If the key is not found, or it names a modifier that is not a ModifierGroup,
                    // the page object comes back unchanged and the modifier is not added.
                    if (modifier.HasValue && modifier.Value is ModifierGroup modifierGroup)
                    {
                        var modifierGroupClone = modifierGroup.WithModifiers(modifierGroup.Modifiers.Add(_modifier));
                        // The new group takes the place of the exact instance found above, in the
                        // same position in the list.
                        return modifiablePageObject.WithModifiers(modifiablePageObject.Modifiers.Replace(modifierGroup, modifierGroupClone));
                    }
                    return modifiablePageObject;
                }

                // With no group key, the modifier is appended to the end of the top-level list.
                return modifiablePageObject.WithModifiers(modifiablePageObject.Modifiers.Add(_modifier));
            }
        }
    }
}
