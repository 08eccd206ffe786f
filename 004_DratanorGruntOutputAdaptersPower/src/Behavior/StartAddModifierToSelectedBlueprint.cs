/*
 * Supplies the add-modifier ribbon entry: a fixed icon and label, plus a factory that builds a
 * StartAddModifierToSelectedCommand from the UI manager, the session's manager hub and a position
 * context. The UI manager's container bakes that command into the returned handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartAddModifierToSelectedBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.addmodifier;

        public string Name => "Add modifier";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var session = args.Session;

            // The manager hub is held in a local named adapter and passed as the command's second
            // argument. It is read from args.Session, so args must carry a session.
            var adapter = session.ManagerHub;

            // The position context is the static MousePositionInstance, not a value from args, so
            // every handler this blueprint creates uses the same instance.
            var facts = FloatingEditorPositionContext.MousePositionInstance;

            var command = new StartAddModifierToSelectedCommand(uiManager, adapter, facts);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
