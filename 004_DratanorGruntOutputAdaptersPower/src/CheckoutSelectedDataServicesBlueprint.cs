/*
 * Ribbon blueprints for refreshing data sources tied to the selected page objects. The abstract
 * base supplies the checkout icon and builds a RefreshSelectedDataServicesCommand. The two sealed
 * subclasses differ only in their label: "Refresh" or "Refresh selected data sources".
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;
    using Dratanor.Oak.Core.Selections;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

    public abstract class CheckoutSelectedDataServicesBlueprintBase : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.Checkout;

        public abstract string Name { get; }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var ui = args.UiManager;

            var session = args.Session;
            var mgrh = session.ManagerHub;

            // The selection comes from the UI manager's shared selection state rather than from
            // the args' document window. It is passed to the command together with the session and
            // the data service manager.
            var selState = ui.SharedSelectionState.Dynamic.PageObjects;

            var dsMgr = mgrh.DataServiceManager;
            var command = new RefreshSelectedDataServicesCommand(session, selState, dsMgr);
            var handler = ui.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
    public sealed class CheckoutSelectedDataServicesShortBlueprint : CheckoutSelectedDataServicesBlueprintBase
    {
        public override string Name { get; } = "Refresh";
    }

    public sealed class CheckoutSelectedDataServicesBlueprint : CheckoutSelectedDataServicesBlueprintBase
    {
        public override string Name { get; } = "Refresh selected data sources";
    }
}
