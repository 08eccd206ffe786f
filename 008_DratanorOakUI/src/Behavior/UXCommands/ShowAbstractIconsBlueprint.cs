/*
 * Describes a Debug-category command named Show icons that is unavailable without a license.
 * CreateHandler wraps the UI manager in a ShowAbstractIconsCommand, which the UI manager's handler
 * container then bakes.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class ShowAbstractIconsBlueprint : ICommandHandlerBlueprint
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
				return AbstractIcons.Icon_9446071_4;
			}
		}

		public string Name
		{
			get
			{
				return "Show icons";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			// A null session throws before any command is built.
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var output = session.Interaction;

			var template = new ShowAbstractIconsCommand(
				uiManager);

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
