/*
 * Event data for a selection that was removed. The constructor throws ArgumentNullException for
 * null, so handlers can rely on Selection being non-null.
 */
using System;

namespace Dratanor.SelectionSystem.EventArguments
{
    public class SelectionRemovedEventArgs : EventArgs
    {
        public ISelection Selection { get; }

        public SelectionRemovedEventArgs(ISelection selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            Selection = selection;
        }
    }
}
