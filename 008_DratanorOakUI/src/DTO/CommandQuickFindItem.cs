/*
 * Quick-find entry that runs a stored command: each Execute call asks the UI manager's stateful
 * handler container to bake the command into a handler and executes it. Name, category and UI
 * manager must not be null, while the command is not checked. Searching matches only on the name,
 * and the activation hooks do nothing.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.DTO
{
	public sealed class CommandQuickFindItem<TCommand> : IQuickFindItem
	{
		private readonly TCommand _command;
		private readonly IUIManager _uiManager;

		public CommandQuickFindItem(TCommand command, string name, AbstractIcons icon, string category, IUIManager uiManager)
		{
			_command = command;
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Icon = icon;
			Category = category ?? throw new ArgumentNullException(nameof(category));
			_uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
			// No aliases are given, so the name is the only search keyword.
			Keywords = new Keywords(Name, ImmutableArray<string>.Empty);
		}

		public string Category { get; }

		public AbstractIcons Icon { get; }

		public Keywords Keywords { get; }

		public string Name { get; }

		public void Execute()
		{
			var handler = _uiManager.StatefulCommandHandlerContainer.Bake(_command);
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
