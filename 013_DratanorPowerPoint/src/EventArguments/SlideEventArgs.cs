/*
 * Pairs a slide with an integer Id; a null slide throws ArgumentNullException, while Id is kept as
 * given, unchecked.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class SlideEventArgs : EventArgs {
        public SlideEventArgs(ISlide slide, int id) {
            if (slide == null)
                throw new ArgumentNullException("slide");

            Slide = slide;
            Id = id;
        }

        public int Id {
            get;
            private set;
        }

        public ISlide Slide {
            get;
            private set;
        }
    }
}
