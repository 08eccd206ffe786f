/*
 * Describes an Insert-category command named Visual Grid that is unavailable without a license.
 * CreateHandler builds a command from the UI manager and the session's manager hub and interaction
 * object, then returns the handler baked by the UI manager's container.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class StartCreateVisualGridBlueprint : ICommandHandlerBlueprint
	{
		public string Category
		{
			get
			{
				return "Insert";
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
				return AbstractIcons.Icon_604514;
			}
		}

		public string Name
		{
			get
			{
				return "Visual Grid";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var managers = session.ManagerHub;
			var output = session.Interaction;

			// The command built here is StartCreateEmptyTableCommand.
			var template = new StartCreateEmptyTableCommand(
				uiManager,
				managers,
				output);

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
