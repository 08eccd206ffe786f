/*
 * Supplies the insert-comment ribbon entry: a fixed icon and label, plus a factory that builds an
 * InsertQuickCommentCommand from the document window and a license manager. The UI manager's
 * container then bakes that command into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class InsertQuickCommentBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.speech_bubble_icon;

        public string Name => "Insert comment";

        #endregion

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var outputAdapter = args.OutputAdapter;
            // The license manager is reached through args.OutputAdapter.ApplicationRoot, so the
            // output adapter must be present in args. A null adapter throws here, before any
            // handler is baked.
            var command = new InsertQuickCommentCommand(args.DocumentWindow, outputAdapter.ApplicationRoot.LicenseManager);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion
    }
}
