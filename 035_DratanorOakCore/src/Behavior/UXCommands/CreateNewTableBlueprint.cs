/*
 * Builds the handler for the "Random" entry in the Create category. It makes a
 * CreateRandomTableObjectCommand from the UI manager alone and bakes it into that manager's
 * handler container.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class CreateNewTableBlueprint : ICommandHandlerBlueprint
    {
        public string Category => "Create";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.PaletteForeground;

        public string Name => "Random";

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var utilityHub = session.ManagerHub;
            var solverManager = session.Interaction;
            // The command gets only the UI manager, and the handler is baked from the same
            // manager, so the command and its handler share one UI manager.
            var command = new CreateRandomTableObjectCommand(uiManager);

            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
