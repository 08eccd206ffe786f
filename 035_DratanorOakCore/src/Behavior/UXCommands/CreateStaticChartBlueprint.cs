/*
 * Builds the handler for the "Static chart" entry in the Create category. A
 * CreateStaticChartObjectCommand is built from the UI manager and wrapped in that manager's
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
    public sealed class CreateStaticChartBlueprint : ICommandHandlerBlueprint
    {
        public string Category => "Create";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.ChartFixed;

        public string Name => "Static chart";

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // The command and its handler are bound to the uiManager passed in; the session is
            // only checked for null.
            var command = new CreateStaticChartObjectCommand(uiManager);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
