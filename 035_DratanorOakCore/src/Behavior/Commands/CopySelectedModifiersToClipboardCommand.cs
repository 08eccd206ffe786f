/*
 * Copies only the selected modifiers of one page object to the clipboard. The command bundles
 * document utilities, the page object and a selection manager. Its handler turns the current
 * modifier selections into a key set and keeps those flattened modifiers of the page object whose
 * key is in the set. It then hands them to a separate copy handler, along with the serialization
 * service and IO factory from the document utilities.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Selections;
using Dratanor.SelectionSystem;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class CopySelectedModifiersToClipboardCommand
	{
		public CopySelectedModifiersToClipboardCommand(DocumentUtilityHub documentUtilities, IModifiablePageObject pageObject, ISimpleSelectionManager selectionManager)
		{
			DocumentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
			PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
			SelectionManager = selectionManager ?? throw new ArgumentNullException(nameof(selectionManager));
		}

		public DocumentUtilityHub DocumentUtilities { get; }

		public IModifiablePageObject PageObject { get; }

		public ISimpleSelectionManager SelectionManager { get; }
	}

	public sealed class CopySelectedModifiersToClipboardCommandHandler : ICommandHandler<CopySelectedModifiersToClipboardCommand>
	{
		private readonly ICommandHandler<CopyModifiersToClipboardCommand> _copyCommandHandler;

		public CopySelectedModifiersToClipboardCommandHandler(ICommandHandler<CopyModifiersToClipboardCommand> copyCommandHandler)
		{
			_copyCommandHandler = copyCommandHandler ?? throw new ArgumentNullException(nameof(copyCommandHandler));
		}

		/// <summary>
		/// Lazy filter that keeps the order of the flattened modifier list, not the selection
		/// order; a selected key with no matching modifier is simply dropped.
		/// </summary>
		private IEnumerable<IModifier> GetSelectedModifiers(IEnumerable<IModifier> modifiers, ImmutableHashSet<ModifierKey> immutableHashSet)
		{
			foreach (var m in modifiers)
			{
				if (immutableHashSet.Contains(m.GetKey()))
				{
					yield return m;
				}
			}
		}

		public void Execute(CopySelectedModifiersToClipboardCommand command)
		{
			// The hash set collapses duplicate keys and makes each Contains check cheap; with
			// nothing selected it is empty, and an empty array is still passed on.
			var selectedModifierKeys = command.SelectionManager.Get<ModifierSelectionOld>().Select(m => m.ModifierKey).ToImmutableHashSet();
			// ToImmutableArray runs the lazy filter here, before the copy handler sees the
			// modifiers.
			var includedModifiers = GetSelectedModifiers(command.PageObject.Modifiers.Flatten(), selectedModifierKeys).ToImmutableArray();
			var docUtils = command.DocumentUtilities;
			var copyCmd = new CopyModifiersToClipboardCommand(docUtils.SerializationService, docUtils.IOFactory, includedModifiers);

			_copyCommandHandler.Execute(copyCmd);
		}
	}
}
