/*
 * Duplicates modifiers in one page object by visiting the project. Only the page object with the
 * command's key is rewritten, and it must be modifiable, or InvalidOperationException is thrown.
 * For each key found, the DeepUnique.Modifier result is inserted right after the original. The
 * copy goes inside the original's group if it has one, otherwise into the top-level modifier list.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DuplicateModifiersHistoryCommandHandler : IHistoryCommandHandler<DuplicateModifiersHistoryCommand>
	{
		public void Execute(DuplicateModifiersHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new Process(command.PageObjectKey, command.Modifiers));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly ImmutableArray<ModifierKey> _modifierKeys;
			private readonly PageObjectKey _pageObjectKey;

			public Process(PageObjectKey pageObjectKey, ImmutableArray<ModifierKey> modifierKeys)
			{
				_pageObjectKey = pageObjectKey;
				_modifierKeys = modifierKeys;
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObjectKey)
				{
					return pageObject;
				}

				if (!(pageObject is IModifiablePageObject modifiablePageObject))
				{
					throw new InvalidOperationException();
				}

				// Keys are handled in order against the page object as updated so far, so each
				// lookup sees earlier insertions; keys that are not found are skipped.
				foreach (var mk in _modifierKeys)
				{
					if (modifiablePageObject.Modifiers.TryGetByKey(mk, out var modifier, out var mg))
					{
						var m = DeepUnique.Modifier(modifier);

						var ms = modifiablePageObject.Modifiers;

						if (mg.HasValue)
						{
							// The copy lands one past the original's index; for example, an
							// original at index 2 puts its copy at index 3 and shifts later
							// entries up by one.
							int position = mg.Value.Modifiers.IndexOf(modifier) + 1;
							var g = mg.Value.WithModifiers(mg.Value.Modifiers.Insert(position, m));
							ms = ms.Replace(mg.Value, g);
						}
						else
						{
							ms = modifiablePageObject.Modifiers.Insert(modifiablePageObject.Modifiers.IndexOf(modifier) + 1, m);
						}

						// Reassigning the page object here carries each insertion into the next
						// iteration and into the returned object.
						modifiablePageObject = modifiablePageObject.WithModifiers(ms);
					}
				}

				return modifiablePageObject;
			}
		}
	}
}
