/*
 * Describes the "Empty" command in the "Insert" category, which uses a temporary empty-table icon
 * and is disabled without a license. CreateHandler builds a StartCreateEmptyTableCommand from the
 * session's manager hub and interaction, then wraps it into a stateful handler.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Library.Meta;
using System;

namespace Dratanor.Oak.UI.Behavior.UXCommands
{
    public sealed class StartCreateEmptyTableBlueprint : ICommandHandlerBlueprint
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
                return AbstractIcons.TableEmptyTemporary;
            }
        }

        public string Name
        {
            get
            {
                return "Empty";
            }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            // Only session is checked because its ManagerHub and Interaction are read next;
            // uiManager is used without a check.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            var managerHub = session.ManagerHub;
            var interaction = session.Interaction;

            var command = new StartCreateEmptyTableCommand(uiManager, managerHub, interaction);

            // Bake supplies the IStatefulCommandHandler that the blueprint contract must return.
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
