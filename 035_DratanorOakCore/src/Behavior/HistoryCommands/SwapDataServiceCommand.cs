using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Connects the page object to the data service under NewKey instead of its own.
    /// </summary>
    public sealed record SwapDataServiceCommand(PageObjectKey PageObjectKey, DataServiceKey NewKey);
}
