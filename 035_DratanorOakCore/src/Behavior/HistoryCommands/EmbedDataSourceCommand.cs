using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Embeds the data source of the page object in the presentation.
    /// </summary>
    public sealed record EmbedDataSourceCommand(PageObjectKey PageObjectKey);
}
