/*
 * Quick-find entry that appends a suggested modifier to an existing modifier group on a page
 * object. Name, icon and one search keyword come from the suggestion's template, with the
 * suggestion's aliases as further keywords. Execute looks the group up in the pipeline's last
 * result, adds a new modifier built from the template, and runs the change through a baked
 * ChangeModifierHistoryCommand.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.DTO
{
	public sealed class ModifierGroupQuickFindItem : IQuickFindItem
	{
		private readonly ModifierKey _groupKey;
		private readonly PageObjectKey _pageObjectKey;
		private readonly IUIManager _uiManager;

		public ModifierGroupQuickFindItem(ModifierSuggestion modifierSuggestion, IUIManager uiManager, PageObjectKey pageObjectKey, ModifierKey groupKey)
		{
			if (modifierSuggestion == null)
			{
				throw new ArgumentNullException(nameof(modifierSuggestion));
			}

			ModifierTemplate = modifierSuggestion.ModifierTemplate;
			Category = modifierSuggestion.Category;
			Keywords = new Keywords(Name, modifierSuggestion.Aliases);
			_uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
			_pageObjectKey = pageObjectKey;
			_groupKey = groupKey;
		}

		public string Category { get; }

		public AbstractIcons Icon => ModifierTemplate.Icon;

		public Keywords Keywords { get; }

		public IModifier ModifierTemplate { get; }

		public string Name => ModifierTemplate.Name;

		public void Execute()
		{
			// If the last pipeline result has no group under this key, nothing happens and no
			// command is issued.
			if (!_uiManager.Session.Pipeline.LastResult.TryGetModifier(_groupKey, out ModifierGroup group))
			{
				return;
			}

			// The value from DeepUnique.Modifier, not the template object itself, is what goes
			// into the group.
			var modifier = DeepUnique.Modifier(ModifierTemplate);
			var groupUpdated = group.WithModifiers(group.Modifiers.Add(modifier));
			var command = new ChangeModifierHistoryCommand(_pageObjectKey, groupUpdated);
			var handler = _uiManager.StatefulCommandHandlerContainer.Bake(command);
			handler.Execute();
		}

		public void OnActivated()
		{
		}

		public void OnDeactivated()
		{
		}
	}
}
