/*
 * Tracks the first adjustment value of a core shape and raises AdjustmentValueChanged when
 * Synchronize sees it appear, disappear or move beyond IsCloseTo's tolerance.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;
using Dratanor.Library.Extensions;
using Dratanor.PowerPoint;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class SingleAdjustmentBase
    {
        private readonly PowerPoint.IShape _coreShape;
        private EventSource<SingleAdjustmentBase, DataEventArgs<SingleAdjustmentBase>> _adjustmentValueChanged;
        private float _adjustmentValue;
        private bool _hasAdjustmentValue;
        public SingleAdjustmentBase(PowerPoint.IShape coreShape)
        {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
            _hasAdjustmentValue = _coreShape.Adjustments.Count > 0;
            if (_hasAdjustmentValue)
            {
                // Adjustments is indexed from 1, so this is the shape's first adjustment; any
                // later ones are not tracked.
                _adjustmentValue = _coreShape.Adjustments[1];
            }
        }

        public float AdjustmentValue => _adjustmentValue;

        public bool HasAdjustmentValue => _hasAdjustmentValue;

        public IEvent<SingleAdjustmentBase, DataEventArgs<SingleAdjustmentBase>> AdjustmentValueChanged =>
            _adjustmentValueChanged.Get();

        internal void Synchronize()
        {
            bool newHasAdjustmentValue = _coreShape.Adjustments.Count > 0;
            bool somethingChanged = _hasAdjustmentValue != newHasAdjustmentValue;
            // When adjustments disappear the last value is kept, but HasAdjustmentValue turns
            // false and the event fires.
            _hasAdjustmentValue = newHasAdjustmentValue;
            if (_hasAdjustmentValue)
            {
                float newAdjustmentValue = _coreShape.Adjustments[1];
                // Example: 0.25 to 0.5 raises the event; a change small enough for IsCloseTo to
                // accept is still stored but raises nothing.
                somethingChanged = somethingChanged || !newAdjustmentValue.IsCloseTo(_adjustmentValue);
                _adjustmentValue = newAdjustmentValue;

            }
            // At most one event per call, even when presence and value both changed.
            if (somethingChanged) _adjustmentValueChanged.Raise(this, new DataEventArgs<SingleAdjustmentBase>(this));
        }
    }
}
