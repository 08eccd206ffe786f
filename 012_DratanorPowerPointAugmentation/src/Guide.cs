/*
 * Wraps a core guide, keeps a cached copy of its position and publishes position changes through
 * the Moved observable. Changes arrive by two paths: the Position setter, which writes through to
 * the core guide, and Synchronize, which pulls the core value when the guide was moved outside
 * this wrapper. Both paths compare old and new positions with IsCloseTo under the Precision
 * tolerance, so differences within it raise nothing.
 */
using Dratanor.Library.Extensions;
using Dratanor.PowerPoint.Augmentation.Synchronization;
using System;
using System.Reactive.Subjects;

namespace Dratanor.PowerPoint.Augmentation
{
    #region Using Directives

    #endregion Using Directives

    [System.Diagnostics.DebuggerDisplay("Guide: Orientation={Orientation}, Move={Moved}")]
    internal sealed class Guide : IGuide
    {
        #region Private Fields

        private const float Precision = 0.0002220446f;

        private readonly Dratanor.PowerPoint.IGuide _coreGuide;
        private Subject<float> _positionChanged = new();
        /// <summary>
        /// Last known position, seeded from the core guide in the constructor so that the first
        /// Synchronize reports only real moves.
        /// </summary>
        private float _position;
        #endregion Private Fields

        #region Internal Properties

        public IObservable<float> Moved => _positionChanged;
        #endregion Internal Properties
        public Guide(Dratanor.PowerPoint.IGuide coreGuide)
        {
            _coreGuide = coreGuide ?? throw new ArgumentNullException(nameof(coreGuide));
            _position = _coreGuide.Position;
        }
        public GuideOrientation Orientation => (GuideOrientation)_coreGuide.Orientation;

        public float Position
        {
            get => _position;

            set
            {
                var oldPosition = _position;

                _coreGuide.Position = _position = value;

                if (!oldPosition.IsCloseTo(_position, Precision))
                {
                    OnPositionChanged();
                }
            }
        }
        #region Private Methods

        private void OnPositionChanged()
        {
            _positionChanged.OnNext(_position);
        }

        /// <summary>
        /// Returns true and emits on Moved when the core position differs from the cache; for
        /// example, a cache of 100 and a core value of 120 updates the cache to 120 and emits 120.
        /// </summary>
        private bool SynchronizePosition()
        {
            var corePosition = _coreGuide.Position;

            var positionHasChanged = !corePosition.IsCloseTo(_position, Precision);

            if (positionHasChanged)
            {
                _position = corePosition;
                OnPositionChanged();
            }

            return positionHasChanged;
        }

        #endregion Private Methods

        #region Public Methods

        public void Delete()
        {
            _coreGuide.Delete();
        }
        #endregion Public Methods

        #region Internal Methods

        internal SynchronizationResult Synchronize()
        {
            if (!SynchronizePosition())
            {
                return SynchronizationResult.None;
            }

            return SynchronizationResult.Bounds;
        }

        #endregion Internal Methods

    }
}
