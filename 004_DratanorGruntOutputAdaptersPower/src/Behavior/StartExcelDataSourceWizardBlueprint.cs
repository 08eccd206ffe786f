/*
 * Supplies the Excel data-source ribbon entry: a fixed icon and label, plus a factory that builds
 * a StartExcelDataSourceWizardCommand from the UI manager and two hubs taken from the session. The
 * UI manager's container bakes that command into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartExcelDataSourceWizardBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.excel;

        public string Name => "Excel";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var session = args.Session;
            // Both hubs come from args.Session, so a missing session fails before the command is
            // constructed. The document window is not used here.
            var docManagerHub = session.ManagerHub;
            var docInteractionHub = session.Interaction;
            var command = new StartExcelDataSourceWizardCommand(uiManager, docManagerHub, docInteractionHub);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
