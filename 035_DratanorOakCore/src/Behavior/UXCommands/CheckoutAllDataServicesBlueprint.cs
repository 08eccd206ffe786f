/*
 * Builds the handler that refreshes every data source. The command is given the session's history
 * processor, data service manager and importer manager, and is then baked into the UI manager's
 * stateful handler container.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public sealed class CheckoutAllDataServicesBlueprint : ICommandHandlerBlueprint
    {
        public string Category => "Data";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.SightingsRefresh;

        public string Name => "Refresh all data sources";

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var utilityHub = session.ManagerHub;
            var input = utilityHub.DataServiceManager;
            // All three dependencies come from the same session's manager hub, so the command acts
            // only on that session's data.
            var command = new CheckoutAllDataServicesCommand(utilityHub.HistoryProcessor, input, utilityHub.DataImporterManager);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
