/*
 * Names a page object and the data service it currently uses, which will be copied for it. The
 * service must be non-null.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class BreakLinkAndChangeDataServiceHistoryCommand
    {
        public BreakLinkAndChangeDataServiceHistoryCommand(PageObjectKey pageObjectKey, IDataService oldDataService)
        {
            OldDataService = oldDataService ?? throw new ArgumentNullException(nameof(oldDataService));
            PageObjectKey = pageObjectKey;
        }

        public IDataService OldDataService { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
