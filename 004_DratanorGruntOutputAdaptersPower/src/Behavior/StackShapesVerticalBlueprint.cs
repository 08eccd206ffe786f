/*
 * Registers the vertical stacking tool for the ribbon with an icon, a caption, a screentip, a
 * supertip and a handler factory. It matches the horizontal blueprint except for the orientation
 * and the two tips.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Elements.Primitives;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StackShapesVerticalBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {

        public AbstractIcons Icon
        {
            get { return AbstractIcons.StackShapesVertical; }
        }

        public string Name
        {
            get{ return "Stack vertical"; }
        }

        /// <summary>
        /// The screentip reuses the caption, so changing Name changes both.
        /// </summary>
        public string Screentip { get { return Name; } }

        public string Supertip
        {
            get { return "Remove spacing vertically between objects, using the reference object as anchor. Click any selected object to set as new reference object."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            IUIManager uiManager = args.UiManager;
            IDocumentWindow docWindow = args.DocumentWindow;
            Dratanor.Oak.Core.Window window = uiManager.Window;

            // Orientation.Vertical is the only argument that differs from the horizontal
            // blueprint; the handler is returned through StatefulCommandHandlerContainer.Bake.
            var command = new StackShapesCommand(uiManager, docWindow, window, Orientation.Vertical);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }

    }
}
