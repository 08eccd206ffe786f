/*
 * Describes a Debug-category command named Open debugger that is unavailable without a license.
 * CreateHandler builds a ShowDebugViewCommand around the UI manager and returns the handler that
 * the UI manager's container bakes from it.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class ShowDebugViewBlueprint : ICommandHandlerBlueprint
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
				return AbstractIcons.Icon_471177;
			}
		}

		public string Name
		{
			get
			{
				return "Open debugger";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var output = session.Interaction;

			var template = new ShowDebugViewCommand(
				uiManager);

			// The returned handler comes from the container, not from the template itself.
			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
