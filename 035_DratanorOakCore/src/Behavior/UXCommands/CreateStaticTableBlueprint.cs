/*
 * Builds the handler for the "Static" table entry in the Create category. A
 * CreateStaticTableObjectCommand is built from the UI manager and wrapped in that manager's
 * stateful handler container.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class CreateStaticTableBlueprint : ICommandHandlerBlueprint
    {
        public string Category => "Create";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.PaletteForeground;

        public string Name => "Static";

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // This blueprint shares the PaletteForeground icon with the Random entry, so Name and
            // the command type are all that tell the two entries apart.
            var command = new CreateStaticTableObjectCommand(uiManager);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
