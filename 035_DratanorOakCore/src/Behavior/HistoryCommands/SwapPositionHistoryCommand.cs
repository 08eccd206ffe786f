/*
 * Read-only pair of page objects whose positions are to be exchanged; the handler reads only their
 * Key and Position. A null for either one throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SwapPositionHistoryCommand
    {
        public SwapPositionHistoryCommand(IPageObject a, IPageObject b)
        {
            this.A = a ?? throw new ArgumentNullException(nameof(a));
            this.B = b ?? throw new ArgumentNullException(nameof(b));
        }

        public IPageObject A { get; }
        public IPageObject B { get; }
    }
}
