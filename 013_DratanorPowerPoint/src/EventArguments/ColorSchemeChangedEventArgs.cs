/*
 * Carries the slide range whose color scheme changed; only this library can create it, and a null
 * range throws ArgumentNullException.
 */
using System;

namespace Dratanor.PowerPoint.EventArguments {
    public sealed class ColorSchemeChangedEventArgs : EventArgs {
        internal ColorSchemeChangedEventArgs(ISlideRange slideRange) {
            if (slideRange == null)
                throw new ArgumentNullException("slideRange");

            SlideRange = slideRange;
        }

        public ISlideRange SlideRange {
            get;
            private set;
        }
    }
}
