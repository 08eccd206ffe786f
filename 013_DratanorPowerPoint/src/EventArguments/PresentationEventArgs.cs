/*
 * Wraps one presentation for events; the public constructor throws ArgumentNullException on null,
 * so Presentation is never null.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class PresentationEventArgs : EventArgs {
        public PresentationEventArgs(IPresentation presentation) {
            if (presentation == null)
                throw new ArgumentNullException("presentation");

            Presentation = presentation;
        }

        public IPresentation Presentation {
            get;
            private set;
        }
    }
}
