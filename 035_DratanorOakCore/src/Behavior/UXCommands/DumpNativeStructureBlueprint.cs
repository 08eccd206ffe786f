/*
 * Builds a Debug-category handler that dumps structure, using the global UI manager reached
 * through the session's interaction layer.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class DumpNativeStructureBlueprint : ICommandHandlerBlueprint
    {
        public string Category => "Debug";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.BlankPage;

        public string Name => "Dump structure";

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var globalUIManager = session.Interaction.GlobalUIManager;

            var command = new DumpNativeStructureCommand(globalUIManager);
            // The handler is baked in the container of the active window's UI manager, so it is
            // bound to whichever window is active at the moment CreateHandler runs.
            var handler = globalUIManager.ActiveWindow.UIManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
        
    }
}
