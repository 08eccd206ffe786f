/*
 * Supplies a number-format ribbon entry tied to one NumberFormatPreset, which is fixed at
 * construction. Every handler this blueprint creates wraps a new SetNumberFormatCommand that
 * receives that same preset together with the UI manager. The icon is AbstractIcons.None, and the
 * label is the same for every preset.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class SetNumberFormatCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public SetNumberFormatCommandBlueprint(NumberFormatPreset numberFormatPreset)
        {
            // A null preset fails here, at construction, rather than later when CreateHandler
            // builds a command from it.
            this.NumberFormatPreset = numberFormatPreset ?? throw new ArgumentNullException(nameof(numberFormatPreset));
        }

        public Key FontOptionKey { get; }

        public AbstractIcons Icon => AbstractIcons.None;

        public string Name => "Set number format";

        public NumberFormatPreset NumberFormatPreset { get; }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {

            var uiManager = args.UiManager;
            // The stored preset is passed on, so one blueprint instance always yields commands for
            // the same format.
            var command = new SetNumberFormatCommand(uiManager, this.NumberFormatPreset);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
