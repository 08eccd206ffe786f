/*
 * Supplies the italic toggle ribbon entry: a fixed icon and label, plus a factory that builds a
 * ToggleItalicCommand from the UI manager alone and bakes it through that manager's handler
 * container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ToggleItalicCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider 
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.font_italic;

        public string Name => "Italic";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // The UI manager is the only input, and it serves both as the command's argument and
            // as the source of the container.
            var command = new ToggleItalicCommand(uiManager);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
