/*
 * Caches the slide width and height of a core presentation and raises SizeChanged when a later
 * Synchronize finds that either dimension has changed. The constructor seeds the cache, and the
 * properties return cached values without touching the presentation. Synchronize is the only place
 * the cache is refreshed, so readers see new sizes only after it runs.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Extensions;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
#pragma warning restore CS1591

    /// <summary>
    /// Represents the page setup of a <see cref="IPresentation"/>.
    /// </summary>
    internal sealed class PageSetup : IPageSetup
    {
        #region Private Fields

        /// <summary>
        /// Tolerance for IsCloseTo when comparing old and new dimensions.
        /// </summary>
        private const float Precision = 0.0002220446f;

        private readonly Dratanor.PowerPoint.IPresentation _presentation;
        private EventSource<IPageSetup, EventArgs> _sizeChanged;
        private float _slideHeight;
        private float _slideWidth;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PageSetup"/> class.
        /// </summary>
        /// <param name="presentation">The underlying presentation.</param>
        internal PageSetup(
            Dratanor.PowerPoint.IPresentation presentation)
        {
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            _slideHeight = _presentation.PageSetup.SlideHeight;
            _slideWidth = _presentation.PageSetup.SlideWidth;
        }

        #endregion Internal Constructors

        #region Public Properties

        public float SlideHeight => _slideHeight;
        public float SlideWidth => _slideWidth;

        public IEvent<IPageSetup, EventArgs> SizeChanged => _sizeChanged.Get();

        #endregion Public Properties

        #region Private Methods

        private void OnSizeChanged()
        {
            // The event data carries this same PageSetup, from which handlers read the new
            // SlideWidth and SlideHeight.
            _sizeChanged.Raise(this, new DataEventArgs<IPageSetup>(this));
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Reads the slide size from the underlying presentation and raises <see cref="SizeChanged"/> when it differs.
        /// </summary>
        internal void Synchronize()
        {
            var slideWidth = _slideWidth;
            var slideHeight = _slideHeight;

            _slideWidth = _presentation.PageSetup.SlideWidth;
            _slideHeight = _presentation.PageSetup.SlideHeight;

            // One event covers both dimensions. For example, width going from 960 to 720 with
            // height unchanged raises SizeChanged once, after both cached values have been
            // updated.
            if (!slideHeight.IsCloseTo(_slideHeight, Precision) ||
                !slideWidth.IsCloseTo(_slideWidth, Precision))
            {
                OnSizeChanged();
            }
        }

        #endregion Internal Methods
    }
}
