using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Request to go to the slide that holds a page object and select the object there.
    /// </summary>
    public sealed class GotoAndSelectPageObjectCommand
    {
        public GotoAndSelectPageObjectCommand(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }
}
