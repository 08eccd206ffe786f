/*
 * Carries the replacement filter and a page object key. The filter must be non-null. The handler
 * passes only the filter to its process.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeFilterHistoryCommand
    {
        public ChangeFilterHistoryCommand(PageObjectKey pageObjectKey, IFilter newFilter)
        {
            NewFilter = newFilter ?? throw new ArgumentNullException(nameof(newFilter));
            PageObjectKey = pageObjectKey;
        }

        public IFilter NewFilter { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
