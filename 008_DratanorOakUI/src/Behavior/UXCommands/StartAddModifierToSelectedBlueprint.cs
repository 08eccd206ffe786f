/*
 * Describes a PageObject-category command named Add modifier that is unavailable without a
 * license. CreateHandler builds a StartAddModifierToSelectedCommand from the UI manager, the
 * session's manager hub and a floating-editor position context, then returns the handler baked by
 * the UI manager's container.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class StartAddModifierToSelectedBlueprint : ICommandHandlerBlueprint
	{
		public string Category
		{
			get
			{
				return "PageObject";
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
				return AbstractIcons.Icon_104317;
			}
		}

		public string Name
		{
			get
			{
				return "Add modifier";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var output = session.Interaction;

			var template = new StartAddModifierToSelectedCommand(
				uiManager,
				session.ManagerHub,
				FloatingEditorPositionContext.MousePositionInstance)
			{
			};

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
