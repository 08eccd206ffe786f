/*
 * Names a page object and the chart structure to give it. The structure must be non-null; the key
 * is stored without a check.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeChartObjectStructureHistoryCommand
    {
        public ChangeChartObjectStructureHistoryCommand(PageObjectKey pageObjectKey, ChartStructure newStructure)
        {
            PageObjectKey = pageObjectKey;
            NewStructure = newStructure ?? throw new ArgumentNullException(nameof(newStructure));
        }

        public ChartStructure NewStructure { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
