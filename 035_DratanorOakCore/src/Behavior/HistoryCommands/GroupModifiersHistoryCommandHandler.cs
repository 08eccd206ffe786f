/*
 * Wraps a chosen set of modifiers on one page object into a new modifier group. Execute rejects
 * fewer than two keys and runs a visitor Process. Its VisitPageObject skips other page objects,
 * throws if the target cannot hold modifiers, and rebuilds the first-level modifiers through
 * GroupModfiers. GroupModfiers collects the matching modifiers in their order into a group that
 * takes the slot of the first match. It also recurses into unmatched groups, so matches nested
 * inside them are grouped at their own level.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class GroupModifiersHistoryCommandHandler : IHistoryCommandHandler<GroupModifiersHistoryCommand>
	{
		public void Execute(GroupModifiersHistoryCommand command, IHistoryCommandContext ctx)
		{
			if (command.ModifierKeys.Count < 2)
				throw new NotSupportedException("At least 2 modifiers are required for grouping.");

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

			private ImmutableArray<IModifier> GroupModfiers(ImmutableArray<IModifier> oldModifiers, ImmutableHashSet<ModifierKey> modifierKeys)
			{
				var newModifiers = new IModifier[oldModifiers.Length];
				// Sized by the key count, so if keys are absent, unused slots stay null and are left
				// out of the group.
				var modifierGroup = new IModifier[modifierKeys.Count];
				int subModifierIndex = 0;
				int newModifiersIndex = 0;
				// Stays -1 when no key matches at this level, leaving the list as is apart from
				// any nested rewrites.
				int groupIndex = -1;

				foreach (IModifier oldModifier in oldModifiers)
				{
					if (modifierKeys.Contains(oldModifier.GetKey()))
					{
						// Example: keys {B, D} over [A, B, C, D] fill slots A, reserved group
						// slot, C; the fourth slot stays null and is dropped at the end, giving
						// [A, group(B, D), C].
						if (subModifierIndex == 0)
							groupIndex = newModifiersIndex++;
						modifierGroup[subModifierIndex++] = oldModifier;
					}
					else
					{
						if (oldModifier is ModifierGroup group)
						{
							group = group.WithModifiers(GroupModfiers(group.Modifiers, modifierKeys));
							newModifiers[newModifiersIndex++] = group;
						}
						else
						{
							newModifiers[newModifiersIndex++] = oldModifier;
						}
					}
				}

				// A single match at one level still becomes a one-member group.
				if (groupIndex != -1)
				{
					IModifier group = ModifierGroup.Default.WithModifiers(modifierGroup.Take(subModifierIndex).ToImmutableArray());
					// Each new group gets its own unique key rather than the key of
					// ModifierGroup.Default.
					group = group.WithCore(group.ModifierCore.WithKey(ModifierKey.CreateUnique()));

					newModifiers[groupIndex] = group;
				}

				return newModifiers.Where(x => x != null).ToImmutableArray();
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObjectKey)
					return pageObject;

				if (!(pageObject is IModifiablePageObject modifiablePageObject))
					throw new InvalidOperationException("Cannot set Modifier on a PageObject without a modifiers");

				ImmutableArray<IModifier> newModifiers =
					GroupModfiers(modifiablePageObject.Modifiers.GetFirstLevel(), _modifierKeys);
				ModifierCollection modifierCollection = modifiablePageObject.Modifiers.WithModifiers(newModifiers);

				pageObject = modifiablePageObject.WithModifiers(modifierCollection);

				return pageObject;
			}
		}
	}
}
