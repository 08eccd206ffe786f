/*
 * Wraps a document window for events; the public constructor rejects a null window with
 * ArgumentNullException, and the value never changes afterwards.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class DocumentWindowEventArgs : EventArgs {
        public DocumentWindowEventArgs(IDocumentWindow window) {
            if (window == null)
                throw new ArgumentNullException("window");

            Window = window;
        }

        public IDocumentWindow Window {
            get;
            private set;
        }
    }
}
