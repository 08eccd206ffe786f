/*
 * Event data for a selection that was added. The constructor throws ArgumentNullException for
 * null, so handlers can rely on Selection being non-null.
 */
using System;

namespace Dratanor.SelectionSystem.EventArguments
{
    public class SelectionAddedEventArgs : EventArgs
    {
        public ISelection Selection { get; }

        public SelectionAddedEventArgs(ISelection selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            Selection = selection;
        }
    }
}
