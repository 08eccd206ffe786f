/*
 * Builds an Edit-category handler that applies a NumberFormatPreset chosen at construction. The
 * preset and the UI manager go to a SetNumberFormatCommand, which is then baked into that
 * manager's handler container.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public class SetNumberFormatCommandBlueprint : ICommandHandlerBlueprint
    {
        public SetNumberFormatCommandBlueprint(NumberFormatPreset numberFormatPreset)
        {
            // A null preset throws here, so CreateHandler can pass NumberFormatPreset on without
            // checking it again.
            this.NumberFormatPreset = numberFormatPreset ?? throw new ArgumentNullException(nameof(numberFormatPreset));
        }

        public string Category
        {
            get { return "Edit"; }
        }

        public bool EnabledWithoutLicense => false;

        public Key FontOptionKey { get; }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.BlankPage; }
        }

        public string Name
        {
            get { return "Set number format"; }
        }

        public NumberFormatPreset NumberFormatPreset { get; }

        /// <summary>
        /// Each call builds a fresh command and handler, and the blueprint keeps nothing from
        /// either, so one instance can be asked for handlers on different UI managers.
        /// </summary>
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            var command = new SetNumberFormatCommand(uiManager, this.NumberFormatPreset);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
    }
}
