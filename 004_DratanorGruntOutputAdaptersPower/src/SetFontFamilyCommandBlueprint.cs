/*
 * Blueprint holding a font option key, shown on the ribbon without an icon. CreateHandler builds a
 * SetFontFamilyCommand for that key from the UI manager and bakes it in the manager's container.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Library.Serializable.References;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;

    using System;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

    public class SetFontFamilyCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory,
        IRibbonImageProvider
    {
        public SetFontFamilyCommandBlueprint(Key fontOptionKey)
        {
            // A null key is rejected here, so every command created later gets a key.
            this.FontOptionKey = fontOptionKey ?? throw new ArgumentNullException(nameof(fontOptionKey));
        }

        public Key FontOptionKey { get; }

        public AbstractIcons Icon => AbstractIcons.None;

        public string Name => "Set font family";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var ui = args.UiManager;
            var command = new SetFontFamilyCommand(ui, this.FontOptionKey);

            return ui.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
