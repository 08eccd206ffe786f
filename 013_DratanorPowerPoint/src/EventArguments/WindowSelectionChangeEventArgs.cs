/*
 * Carries the document window whose selection changed together with that selection; the internal
 * constructor stores both without null checks.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class WindowSelectionChangeEventArgs : EventArgs {
        internal WindowSelectionChangeEventArgs(IDocumentWindow documentWindow, ISelection selection) {
            DocumentWindow = documentWindow;
            Selection = selection;
        }

        public IDocumentWindow DocumentWindow {
            get;
            private set;
        }

        public ISelection Selection {
            get;
            private set;
        }
    }
}
