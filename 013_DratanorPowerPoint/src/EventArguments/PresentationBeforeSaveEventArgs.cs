/*
 * Lets handlers see the presentation about to be saved and veto the save: Cancel sets IsCancelled
 * to true, and nothing here sets it back to false.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class PresentationBeforeSaveEventArgs : EventArgs {
        internal PresentationBeforeSaveEventArgs(IPresentation presentation) {
            Presentation = presentation;
        }

        public bool IsCancelled {
            get;
            private set;
        }

        public IPresentation Presentation {
            get;
            private set;
        }

        public void Cancel() {
            IsCancelled = true;
        }
    }
}
