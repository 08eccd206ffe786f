/*
 * Describes a Debug-category command named Show mask that is unavailable without a license.
 * CreateHandler wraps the UI manager in a ShowCollisionBoxOverlayCommand and returns what the UI
 * manager's stateful handler container bakes from it.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class ShowCollisionBoxOverlayBlueprint : ICommandHandlerBlueprint
	{
		public string Category
		{
			get
			{
				return "Debug";
			}
		}

		public bool EnabledWithoutLicense
		{
			get
			{
				return false;
			}
		}

		public AbstractIcons Icon
		{
			get
			{
				return AbstractIcons.Icon_571659;
			}
		}

		public string Name
		{
			get
			{
				return "Show mask";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			// A null session throws before the command is created.
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var output = session.Interaction;

			var template = new ShowCollisionBoxOverlayCommand(
				uiManager);

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
