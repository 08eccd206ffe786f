using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command for toggling bold formatting on a page object.
    /// </summary>
    public sealed record ToggleBoldCommand(PageObjectKey PageObjectKey);

    /// <summary>
    /// Command for toggling bold formatting on a chart object.
    /// </summary>
    public sealed class ToggleChartBoldCommand(PageObjectKey pageObjectKey)
    {
        /// <summary>
        /// The key is set once at construction and cannot change afterwards.
        /// </summary>
        public PageObjectKey PageObjectKey { get; } = pageObjectKey;
    }
}
