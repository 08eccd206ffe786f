/*
 * Event payload holding a non-null list of index-swap operations; the list reference is stored as
 * given, so later changes to that list show through Operations.
 */
using Dratanor.Events.EventArguments;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.EventArguments {

    public class PagesRearrangedEventArgs : EventArgs {

        public PagesRearrangedEventArgs(IList<SwapByIndexEventArgs> operations) {
            if(operations == null)
                throw new ArgumentNullException(nameof(operations));
            Operations = operations;
        }

        public System.Collections.Generic.IList<Dratanor.Events.EventArguments.SwapByIndexEventArgs> Operations { get; private set; }
    }
}
