/*
 * Event data carrying a Page. Its setter is private, so only the constructor assigns it, and null
 * is not rejected.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.EventArguments
{
    public class NewPageEventArgs : EventArgs
    {
        public NewPageEventArgs(Page page)
        {
            this.Page = page;
        }

        public Page Page { get; private set; }
    }
}
