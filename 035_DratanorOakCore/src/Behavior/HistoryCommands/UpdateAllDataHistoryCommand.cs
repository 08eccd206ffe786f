/*
 * Read-only request to refresh all connected data; a null UI manager throws ArgumentNullException.
 */
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UpdateAllDataHistoryCommand
    {
        public UpdateAllDataHistoryCommand(IUIManager uIManager)
        {
            UIManager = uIManager ?? throw new ArgumentNullException(nameof(uIManager));
        }

        public IUIManager UIManager { get; }
    }
}
