/*
 * Builds the Left text-alignment handler for the Edit category by wrapping a
 * ToggleTextAlignmentLeftCommand over the UI manager in that manager's stateful handler container.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
   public sealed class ToggleTextAlignmentLeftCommandBlueprint : ICommandHandlerBlueprint
    {
        public string Category
        {
            get { return "Edit"; }
        }

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon
        {
            get { return AbstractIcons.TextAlignLeft; }
        }

        public string Name
        {
            get { return "Left"; }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            // Bake takes the command and returns the IStatefulCommandHandler handed back to the
            // caller; the blueprint keeps no reference to either of them.
            ToggleTextAlignmentLeftCommand command = new ToggleTextAlignmentLeftCommand(uiManager);
            IStatefulCommandHandler statefulCommandHandler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return statefulCommandHandler;
        }
    }
}
