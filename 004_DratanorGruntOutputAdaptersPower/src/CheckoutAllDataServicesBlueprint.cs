/*
 * Ribbon blueprint labelled "Refresh all data sources" with the checkout icon. CreateHandler
 * builds a CheckoutAllDataServicesCommand from the session's manager hub and bakes it in the UI
 * manager's container.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

    public sealed class CheckoutAllDataServicesBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.Checkout;

        public string Name => "Refresh all data sources";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var ui = args.UiManager;

            var mgrh = args.Session.ManagerHub;

            var dsMgr = mgrh.DataServiceManager;
            // The command gets the history processor, the data service manager and the data
            // importer manager. No selection is involved, unlike the selected-sources blueprints.
            var command = new CheckoutAllDataServicesCommand(mgrh.HistoryProcessor, dsMgr, mgrh.DataImporterManager);
            var handler = ui.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
