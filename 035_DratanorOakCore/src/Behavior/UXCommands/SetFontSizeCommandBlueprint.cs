/*
 * Builds an Edit-category handler that applies a font size fixed at construction. The command is
 * given the history command processor of the UI manager's session, the UI manager itself and the
 * stored size.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Behavior.UXCommands
{
    public class SetFontSizeCommandBlueprint : ICommandHandlerBlueprint
    {
        public SetFontSizeCommandBlueprint(double fontSize)
        {
            // The size is stored as given, with no range check, so zero or negative values reach
            // the command unchanged.
            this.FontSize = fontSize;
        }

        public string Category
        {
            get { return "Edit"; }
        }

        public bool EnabledWithoutLicense => false;

        public double FontSize { get; }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.BlankPage; }
        }

        public string Name
        {
            get { return "Set font size"; }
        }

        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session)
        {
            if (uiManager == null)
            {
                throw new ArgumentNullException(nameof(uiManager));
            }

            // The history processor is taken from uiManager.Session, not from the session
            // argument.
            var command = new SetFontSizeCommand(uiManager.Session.HistoryCommandProcessor, uiManager, this.FontSize);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);
            return handler;
        }
    }
}
