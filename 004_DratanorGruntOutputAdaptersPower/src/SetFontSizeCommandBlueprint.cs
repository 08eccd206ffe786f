/*
 * Blueprint holding a fixed font size, shown without an icon. CreateHandler builds a
 * SetFontSizeCommand for that size and bakes it in the UI manager's container.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

    public class SetFontSizeCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory,
        IRibbonImageProvider
    {
        public SetFontSizeCommandBlueprint(double fontSize)
        {
            this.FontSize = fontSize;
        }

        public double FontSize { get; }

        public AbstractIcons Icon => AbstractIcons.None;

        public string Name => "Set font size";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var ui = args.UiManager;
            // Unlike the font family blueprint, this command also gets the session's history
            // command processor, which is reached through the UI manager rather than the args.
            var command = new SetFontSizeCommand(ui.Session.HistoryCommandProcessor, ui, this.FontSize);

            return ui.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
