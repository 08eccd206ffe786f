using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Ribbon blueprint for the vertical sort command; each CreateHandler call builds a fresh
    /// command bound to the given document window.
    /// </summary>
    public class SortShapesTopToBottomBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        /// <summary>
        /// Gets the icon for this tools group.
        /// </summary>
        /// <value>The group icon.</value>
        public AbstractIcons Icon
        {
            get
            {
                return AbstractIcons.SortVertically;
            }
        }

        /// <summary>
        /// Gets the caption of this tools group as it appears in the ribbon.
        /// </summary>
        /// <value>
        /// The caption of this tools group.
        /// </value>
        public string Name
        {
            get
            {
                return "Sort vertically";
            }
        }

        /// <summary>
        /// The handler is passed through the container's Bake before it is returned, so callers
        /// receive the baked form rather than the raw command.
        /// </summary>
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;

            var handler = new SortShapesTopToBottomCommand(args.DocumentWindow);
            return uiManager.StatefulCommandHandlerContainer.Bake(handler);
        }
    }
}
