/*
 * Appends all of the command's modifiers to the list of the page object with the command's key, in
 * a single rebuild. All other page objects pass through unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddModifiersHistoryCommandHandler : IHistoryCommandHandler<AddModifiersHistoryCommand>
    {
        public void Execute(AddModifiersHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly AddModifiersHistoryCommand _command;

            public Process(AddModifiersHistoryCommand command)
            {
                _command = command;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                if (pageObject.Key != _command.PageObjectKey)
                    return pageObject;

                // A target that is not modifiable throws InvalidOperationException.
                if (!(pageObject is IModifiablePageObject modifiablePageObject))
                    throw new InvalidOperationException();
                
                // AddRange keeps the command's order and appends after the existing modifiers. No
                // duplicate check is made here.
                var modifiers = modifiablePageObject.Modifiers.AddRange(_command.Modifiers);
                return modifiablePageObject.WithModifiers(modifiers);
            }
        }
    }
}
