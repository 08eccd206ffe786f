/*
 * Supplies the clear-text ribbon entry: a fixed icon and label, plus a factory that wraps a
 * ClearTextCommand in a handler baked by the UI manager's container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class ClearTextBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties
        public AbstractIcons Icon => AbstractIcons.clear_text;

        public string Name => "Clear text";
        #endregion
        #region Public Methods
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // Only the document window reaches the command; the UI manager serves solely to reach
            // the container that bakes it.
            var command = new ClearTextCommand(args.DocumentWindow);
            var binding = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return binding;
        }
        #endregion
    }
}
