/*
 * Rebinds one page object to a different data service key. Both Execute overloads, one for a
 * history context and one for a plain command context, run the same visitor. That visitor passes
 * every page object through unchanged except the one with the command's key.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SwapDataServiceHistoryCommandHandler : IHistoryCommandHandler<SwapDataServiceCommand>, ICommandHandler<SwapDataServiceCommand, ICommandContext>
    {
        public void Execute(SwapDataServiceCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.PageObjectKey, command.NewKey));
        }

        public void Execute(SwapDataServiceCommand command, ICommandContext ctx) =>
            ctx.Run(new Process(command.PageObjectKey, command.NewKey));

        private class Process : ProjectVisitorProcess
        {
            private readonly DataServiceKey _dataServiceKey;
            private readonly PageObjectKey _pageObjectKey;

            public Process(PageObjectKey pageObjectKey, DataServiceKey dataServiceKey)
            {
                _pageObjectKey = pageObjectKey;
                _dataServiceKey = dataServiceKey;
            }

            [NotNull]
            protected override IPageObject VisitPageObject([NotNull] IPageObject pageObject)
            {
                if (pageObject.Key != _pageObjectKey)
                {
                    return pageObject;
                }

                // A matching page object that has no data source cannot take a new key, so this
                // throws InvalidOperationException rather than returning the object unchanged.
                if (!(pageObject is IDataDrivenPageObject dataDrivenPageObject))
                {
                    throw new InvalidOperationException("Cannot set DataService on a PageObject without a DataService");
                }

                // Only the page object's data source key changes here; the visitor leaves the data
                // services themselves untouched.
                return dataDrivenPageObject.WithDataSourceKey(_dataServiceKey);
            }
        }
    }
}
