/*
 * Describes an Insert-category command named Chart that is unavailable without a license.
 * CreateHandler builds a StartCreateChartObjectCommand from the UI manager and the session's
 * manager hub and interaction object, then returns the handler the UI manager's container bakes
 * from it.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class StartCreateChartObjectBlueprint : ICommandHandlerBlueprint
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
				return AbstractIcons.Icon_67910;
			}
		}

		public string Name
		{
			get
			{
				return "Chart";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			// The session supplies two of the arguments, so it is checked first.
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var managers = session.ManagerHub;
			var output = session.Interaction;

			var template = new StartCreateChartObjectCommand(
				uiManager,
				managers,
				output);

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
