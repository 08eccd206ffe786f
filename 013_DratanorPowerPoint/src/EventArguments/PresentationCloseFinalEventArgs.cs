/*
 * Carries the presentation being finally closed; the internal constructor accepts it without any
 * null check.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class PresentationCloseFinalEventArgs : EventArgs {
        internal PresentationCloseFinalEventArgs(IPresentation presentation) {
            Presentation = presentation;
        }

        public IPresentation Presentation {
            get;
            private set;
        }
    }
}
