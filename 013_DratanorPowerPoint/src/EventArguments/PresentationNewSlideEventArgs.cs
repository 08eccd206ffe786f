/*
 * Pairs a presentation with the slide just added to it; both are stored as given, with no null
 * checks at all.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class PresentationNewSlideEventArgs : EventArgs {
        internal PresentationNewSlideEventArgs(IPresentation presentation, ISlide slide) {
            Presentation = presentation;
            Slide = slide;
        }

        public IPresentation Presentation {
            get;
            private set;
        }

        public ISlide Slide {
            get;
            private set;
        }
    }
}
