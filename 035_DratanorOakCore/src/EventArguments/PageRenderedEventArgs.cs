/*
 * Event data carrying a render result for a page. Unlike the page object variant, it does not
 * reject null.
 */
using System;
using Dratanor.Elements.Results;

namespace Dratanor.Oak.Core.EventArguments
{
    public class PageRenderedEventArgs : EventArgs
    {
        public PageRenderedEventArgs(RenderResult renderResult)
        {
            RenderResult = renderResult;
        }

        public RenderResult RenderResult { get; }
    }
}
