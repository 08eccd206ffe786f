/*
 * Event data pairing a page object key with its render result, which must not be null.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Elements;
using Dratanor.Elements.Results;

namespace Dratanor.Oak.Core.EventArguments
{
    public class PageObjectRenderedEventArgs : EventArgs
    {
        public PageObjectRenderedEventArgs(PageObjectKey pageObjectKey, RenderResult renderResult)
        {
            // The key is stored without checks, while a null render result throws
            // ArgumentNullException.
            PageObjectKey = pageObjectKey;
            RenderResult = renderResult ?? throw new ArgumentNullException(nameof(renderResult));
        }

        public PageObjectKey PageObjectKey { get; }

        public RenderResult RenderResult { get; }
    }
}
