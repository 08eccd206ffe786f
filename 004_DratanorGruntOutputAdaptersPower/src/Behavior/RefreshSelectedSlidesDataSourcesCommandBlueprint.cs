/*
 * Supplies the ribbon entry that refreshes the data sources of the selected slides: a fixed icon
 * and label, plus a factory that builds a RefreshSelectedSlidesDataSourcesCommand. The UI
 * manager's container bakes that command into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class RefreshSelectedSlidesDataSourcesCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.refresh;

        public string Name => "Refresh selected slides";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var session = args.Session;
            var outputAdapter = args.OutputAdapter;
            var documentWindow = args.DocumentWindow;
            // The session supplies two of the four arguments, the manager hub and the history
            // command processor. Args must therefore carry a session, an output adapter and a
            // document window.
            var command = new RefreshSelectedSlidesDataSourcesCommand(session.ManagerHub, outputAdapter, documentWindow, session.HistoryCommandProcessor);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
