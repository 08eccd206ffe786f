/*
 * Wraps chosen modifiers of one page object into a new modifier group. The handler rejects a
 * request naming fewer than two keys, then runs a visitor process that rewrites only the page
 * object whose key matches. GroupModfiers walks the first-level modifiers in order. It collects
 * the matching ones, rebuilds any existing group with the same rule applied inside it, and puts
 * the new group where the first match stood. If no modifier matches, the list comes back
 * unchanged.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class GroupModifiersCommand
    {
        public GroupModifiersCommand(PageObjectKey pageObjectKey, ImmutableHashSet<ModifierKey> modifierKeys)
        {
            PageObjectKey = pageObjectKey;
            ModifierKeys = modifierKeys;
        }

        public ImmutableHashSet<ModifierKey> ModifierKeys { get; }
        public PageObjectKey PageObjectKey { get; }
    }

    [TrackMetric("6813f58c-18c4-4831-8817-6f87ce4da4af")]
    [VisualizeProgress]
    public sealed class GroupModifiersCommandHandler : ICommandHandler<GroupModifiersCommand, ICommandContext>
    {
        public void Execute(GroupModifiersCommand command, ICommandContext ctx)
        {
            // The check counts the requested keys, not the modifiers found, so two keys that match
            // nothing pass here and leave the page object's modifiers as they were.
            if (command.ModifierKeys.Count < 2)
            {
                throw new NotSupportedException("At least 2 modifiers are required for grouping.");
            }

            ctx.Run(new Process(command.PageObjectKey, command.ModifierKeys));
        }

        private class Process : ProjectVisitorProcess
        {
            public Process(PageObjectKey pageObjectKey, ImmutableHashSet<ModifierKey> modifierKeys)
            {
                _pageObjectKey = pageObjectKey;
                _modifierKeys = modifierKeys;
            }

            private readonly ImmutableHashSet<ModifierKey> _modifierKeys;
            private readonly PageObjectKey _pageObjectKey;

            /// <summary>
            /// Example: old [A, B, C, D] with keys {B, D}. B sets firstGroupIndex to 1, C fills
            /// slot 2 and D is only collected, giving [A, group(B, D), C, null], which becomes [A,
            /// G, C]. Each recursive call has its own collection, so matches inside a nested group
            /// form a group within that group.
            /// </summary>
            private ImmutableArray<IModifier> GroupModfiers(ImmutableArray<IModifier> oldModifiers, ImmutableHashSet<ModifierKey> modifierKeys)
            {
                IModifier[] newModifiersArray = new IModifier[oldModifiers.Length];
                IModifier[] modifiersCopied = new IModifier[modifierKeys.Count];
                var index = 0;
                var newIndex = 0;
                var firstGroupIndex = -1;
                for (var i = 0; i < oldModifiers.Length; i++)
                {
                    var oldModifier = oldModifiers[i];
                    if (modifierKeys.Contains(oldModifier.GetKey()))
                    {
                        // Only the first match reserves a slot; later matches are collected
                        // without taking a place in the new list.
                        if (index == 0)
                        {
                            firstGroupIndex = newIndex++;
                        }

                        modifiersCopied[index++] = oldModifier;
                        continue;
                    }

                    if (oldModifier is ModifierGroup group)
                    {
                        group = group.WithModifiers(GroupModfiers(group.Modifiers, modifierKeys));
                        newModifiersArray[newIndex++] = group;
                        continue;
                    }

                    newModifiersArray[newIndex++] = oldModifier;
                }

                if (firstGroupIndex != -1)
                {
                    var newGroup = ModifierGroup.Default.WithModifiers(modifiersCopied.Take(index).ToImmutableArray());
                    // The new group gets a fresh unique key instead of keeping the key it had from
                    // ModifierGroup.Default.
                    newGroup = newGroup.WithCore(newGroup.ModifierCore.WithKey(ModifierKey.CreateUnique()));
                    newModifiersArray[firstGroupIndex] = newGroup;
                }

                // The array is sized to the old length, and each collapsed match leaves an unused
                // trailing slot, so the nulls are dropped here.
                return newModifiersArray.Where(x => x != null).ToImmutableArray();
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                // Every other page object passes through untouched.
                if (pageObject.Key != _pageObjectKey)
                {
                    return pageObject;
                }

                if (!(pageObject is IModifiablePageObject modifiablePageObject))
                {
                    throw new InvalidOperationException("Cannot set Modifier on a PageObject without a modifiers");
                }

                // Only the first level is passed in; nested groups are reached through the
                // recursion in GroupModfiers.
                var newModifiers = GroupModfiers(modifiablePageObject.Modifiers.GetFirstLevel(), _modifierKeys);
                var collection = modifiablePageObject.Modifiers.WithModifiers(newModifiers);
                pageObject = modifiablePageObject.WithModifiers(collection);
                return pageObject;
            }
        }
    }
}
