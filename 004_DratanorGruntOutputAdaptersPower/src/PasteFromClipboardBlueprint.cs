/*
 * Ribbon blueprint labelled "Paste" that builds a PasteFromClipboardCommand and bakes it in the UI
 * manager's container.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

    public sealed class PasteFromClipboardBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.Paste;

        public string Name => "Paste";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            IUIManager uim = args.UiManager;

            IDocumentWindow docWin = args.DocumentWindow;
            // The command is bound to the document window from args, together with the UI manager,
            // so each handler created here targets that window.
            var command = new PasteFromClipboardCommand(uim, docWin);

            return uim.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
