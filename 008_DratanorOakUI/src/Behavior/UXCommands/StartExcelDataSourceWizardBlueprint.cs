/*
 * Describes an Insert-category data-source wizard command that is unavailable without a license.
 * CreateHandler builds a StartExcelDataSourceWizardCommand from the UI manager and the session's
 * manager hub and interaction object, then returns the handler the UI manager's stateful handler
 * container bakes from it.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
	public sealed class StartExcelDataSourceWizardBlueprint : ICommandHandlerBlueprint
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
				return AbstractIcons.Icon_1510215;
			}
		}

		public string Name
		{
			get
			{
				return "Excel";
			}
		}

		public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
		{
			// A null session throws before its manager hub is read.
			if (session == null)
				throw new ArgumentNullException(nameof(session));

			var managers = session.ManagerHub;
			var output = session.Interaction;

			var template = new StartExcelDataSourceWizardCommand(
				uiManager,
				managers,
				output);

			return uiManager.StatefulCommandHandlerContainer.Bake(template);
		}
	}
}
