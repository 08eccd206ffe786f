/*
 * Inserts a page object onto a page and optionally selects it. A data-driven object is first
 * rebound to the key of the supplied data service. Then any custom color schemes are added and the
 * object is inserted together with the data service. If the command asks for it, the selection is
 * set to that object alone.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using DocumentModel;
    using HistoryCommands;
    using Behavior.Processes;
    using Dratanor.Oak.Core.Processes.Selection;

    public sealed class InsertPageObjectHistoryCommandHandler : IHistoryCommandHandler<InsertPageObjectHistoryCommand>
    {
        public void Execute(InsertPageObjectHistoryCommand command, IHistoryCommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (ctx == null)
            {
                throw new ArgumentNullException(nameof(ctx));
            }

            var pageObject = command.PageObject;

            var dataService = command.DataService;
            // A data-driven object is bound to the command's data service key before insertion.
            // Without a data service this throws InvalidOperationException.
            if (pageObject is IDataDrivenPageObject dataDrivenPageObject)
            {
                if (!dataService.HasValue)
                {
                    throw new InvalidOperationException("To insert a IDataDrivenPageObject include DataService");
                }

                pageObject = dataDrivenPageObject.WithDataSourceKey(dataService.Value.Key);
            }

            // IsDefaultOrEmpty covers both a default array and an empty one, so callers can leave
            // out the optional colorSchemes parameter.
            if (!command.ColorSchemes.IsDefaultOrEmpty)
            {
                ctx.Run(new AddColorSchemesProcess(command.ColorSchemes));
            }

            ctx.Run(new InsertPageObjectProcess(command.PageKey, pageObject, dataService));

            if (command.SelectPageObject)
            {
                // The selection is built from the rebound object, so it carries the data source
                // key set above.
                ctx.Run(new SelectOnlyPageObjectProcess(SelectionSystem.PageObjectSelectionFactory.Create(pageObject)));
            }

        }
    }
}
