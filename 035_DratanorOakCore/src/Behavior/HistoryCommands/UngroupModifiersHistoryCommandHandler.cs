/*
 * Defines a request to dissolve chosen modifier groups on one page object, and the handler that
 * carries it out. The visitor finds the page object by key and rewrites the first level of its
 * modifiers. Each group whose key is in the set is replaced in place by its children, and the
 * result becomes a new ModifierCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UngroupModifiersHistoryCommand
    {
        public UngroupModifiersHistoryCommand(PageObjectKey pageObjectKey, ImmutableHashSet<ModifierKey> modifierKeys)
        {
            PageObjectKey = pageObjectKey;
            ModifierKeys = modifierKeys;
        }


        public ImmutableHashSet<ModifierKey> ModifierKeys { get; }
        public PageObjectKey PageObjectKey { get; }
    }

    public sealed class UngroupModifiersHistoryCommandHandler : IHistoryCommandHandler<UngroupModifiersHistoryCommand>
    {
        public void Execute(UngroupModifiersHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.PageObjectKey, command.ModifierKeys));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly ImmutableHashSet<ModifierKey> _modifierKeys;
            private readonly PageObjectKey _pageObjectKey;

            public Process(PageObjectKey pageObjectKey, ImmutableHashSet<ModifierKey> modifierKeys)
            {
                _pageObjectKey = pageObjectKey;
                _modifierKeys = modifierKeys;
            }

            /// <summary>
            /// Groups not in the key set are kept, but their children are rewritten recursively, so
            /// a selected group below an unselected one is still dissolved. Children spliced in
            /// from a dissolved group are not scanned, so groups among them stay intact even when
            /// their keys are selected.
            /// </summary>
            [Pure]
            private ImmutableArray<IModifier> UngroupModifiers(ImmutableArray<IModifier> oldModifiers)
            {
                var modifiers = oldModifiers.ToList();

                for (var i = 0; i < modifiers.Count; i++)
                {
                    if (!(modifiers[i] is ModifierGroup modifierGroup))
                    {
                        continue;
                    }

                    if (_modifierKeys.Contains(modifiers[i].ModifierCore.Key))
                    {
                        modifiers.RemoveAt(i);
                        modifiers.InsertRange(i, modifierGroup.Modifiers);
                        // Moves i to the last inserted child so the loop's increment lands on the
                        // element after them. Example: [A, G{X, Y, Z}, B] with G selected becomes
                        // [A, X, Y, Z, B], and i goes from 1 to 3 and then 4, reaching B. An empty
                        // group sets i to 0, and the increment then revisits position 1.
                        i += modifierGroup.Modifiers.Length - 1;
                    }
                    else
                    {
                        modifiers[i] = modifierGroup.WithModifiers(UngroupModifiers(modifierGroup.Modifiers));
                    }
                }

                return modifiers.ToImmutableArray();
            }

            [NotNull]
            protected override IPageObject VisitPageObject([NotNull] IPageObject pageObject)
            {
                if (pageObject.Key != _pageObjectKey)
                {
                    return pageObject;
                }

                // A matching page object that cannot hold modifiers throws
                // InvalidOperationException.
                var modifiablePageObject = pageObject as IModifiablePageObject;
                if (modifiablePageObject == null)
                {
                    throw new InvalidOperationException("Cannot set Modifier on a PageObject without a modifiers");
                }

                var currentModifiers = modifiablePageObject.Modifiers.GetFirstLevel();
                var modifiers = new ModifierCollection(UngroupModifiers(currentModifiers));
                pageObject = modifiablePageObject.WithModifiers(modifiers);
                return pageObject;
            }
        }
    }
}
