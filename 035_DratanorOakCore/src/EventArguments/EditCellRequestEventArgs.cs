/*
 * Event data carrying the text content of a cell edit request; null content is accepted.
 */
using System;

namespace Dratanor.Oak.Core.EventArguments
{
    public class EditCellRequestEventArgs : EventArgs
    {
        public EditCellRequestEventArgs(string content)
        {
            this.Content = content;
        }
        public string Content { get; }
    }
}
