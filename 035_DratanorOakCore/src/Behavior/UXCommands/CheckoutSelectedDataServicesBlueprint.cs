/*
 * Builds a refresh handler limited to the page objects that are selected at that moment. An
 * abstract base supplies the category, icon, license flag and handler creation. The two sealed
 * subclasses differ only in the display name, one short and one long, so both build the same
 * command.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public abstract class CheckoutSelectedDataServicesBlueprintBase : ICommandHandlerBlueprint
    {
        public string Category => "Data";

        public bool EnabledWithoutLicense => false;

        public AbstractIcons Icon => AbstractIcons.SightingsRefresh;

        public abstract string Name { get;  }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var utilityHub = session.ManagerHub;
            // The selection is read from the UI manager's shared selection state when the handler
            // is created, then passed to the command together with the whole session.
            var selection = uiManager.SharedSelectionState.Dynamic.PageObjects;
            var input = utilityHub.DataServiceManager;
            var command = new RefreshSelectedDataServicesCommand(session, selection, input);
            
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }


    public sealed class CheckoutSelectedDataServicesShortBlueprint : CheckoutSelectedDataServicesBlueprintBase
    {
        public override string Name { get; } = "Refresh";
    }

    public sealed class CheckoutSelectedDataServicesBlueprint : CheckoutSelectedDataServicesBlueprintBase
    {
        public override string Name { get;  } = "Refresh selected data sources";
    }
}
