/*
 * Builds an Edit-category handler that sets the font family named by a Key. The Key is fixed at
 * construction, so each font choice needs its own blueprint instance, while every call to
 * CreateHandler makes a fresh command.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public class SetFontFamilyCommandBlueprint : ICommandHandlerBlueprint
    {
        public SetFontFamilyCommandBlueprint(Key fontOptionKey)
        {
            // A null key throws at construction, so FontOptionKey is never null when CreateHandler
            // passes it on.
            this.FontOptionKey = fontOptionKey ?? throw new ArgumentNullException(nameof(fontOptionKey));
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
            get { return "Set font family"; }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            // uiManager is checked because both the command and the handler container are taken
            // from it.
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            var command = new SetFontFamilyCommand(uiManager, this.FontOptionKey);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
    }
}
