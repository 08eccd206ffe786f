/*
 * Carries the presentation just created or opened; the internal constructor stores it without a
 * null check.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class NewOrOpenPresentationEventArgs : EventArgs {
        internal NewOrOpenPresentationEventArgs(IPresentation presentation) {
            Presentation = presentation;
        }

        public IPresentation Presentation {
            get;
            private set;
        }
    }
}
