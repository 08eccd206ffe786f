/*
 * Builds the Underline handler for the Edit category by wrapping a ToggleUnderlineCommand over the
 * UI manager in that manager's stateful handler container; its icon is PaletteFontStyle2.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class ToggleUnderlineCommandBlueprint : ICommandHandlerBlueprint
    {
        public string Category
        {
            get { return "Edit"; }
        }

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon
        {
            get { return AbstractIcons.PaletteFontStyle2; }
        }

        public string Name
        {
            get { return "Underline"; }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            // As in the Bold and Italic blueprints, the UI manager alone supplies both the command
            // and the container.
            var command = new ToggleUnderlineCommand(uiManager);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
    }
}
