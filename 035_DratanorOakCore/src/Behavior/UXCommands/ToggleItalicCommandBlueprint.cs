/*
 * Builds the Italic handler for the Edit category. A ToggleItalicCommand over the UI manager is
 * baked into that manager's container, and the icon is PaletteFontStyle1, as distinct from Bold's
 * PaletteFontStyle.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class ToggleItalicCommandBlueprint : ICommandHandlerBlueprint
    {
        public string Category
        {
            get { return "Edit"; }
        }

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon
        {
            get { return AbstractIcons.PaletteFontStyle1; }
        }

        public string Name
        {
            get { return "Italic"; }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            // A new command is made on each call, so handlers created for different UI managers
            // never share a command.
            var command = new ToggleItalicCommand(uiManager);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
    }
}
