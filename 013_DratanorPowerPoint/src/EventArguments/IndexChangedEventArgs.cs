/*
 * Holds an old and new index pair, stored exactly as given with no range or ordering checks, and
 * read-only afterwards.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class IndexChangedEventArgs : EventArgs {
        public IndexChangedEventArgs(int oldIndex, int newIndex) {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int NewIndex {
            get;
            private set;
        }

        public int OldIndex {
            get;
            private set;
        }
    }
}
