/*
 * Exposes a core shape's soft edge as a cached value: read from the core shape on first access,
 * then served from the cache until the setter replaces it and writes type and radius back.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class SoftEdgeBase
    {
        private readonly PowerPoint.IShape _coreShape;

        private Dratanor.Office.Augmentation.SoftEdge _softEdge;
        public SoftEdgeBase(PowerPoint.IShape coreShape)
        {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
        }

        public Dratanor.Office.Augmentation.SoftEdge SoftEdge
        {
            get
            {
                // Only a null cache triggers the read, so later changes made directly on the core
                // shape are not picked up by this getter.
                if (_softEdge == null) _softEdge = GetSoftEdge(_coreShape);
                return _softEdge;
            }
            set
            {
                _softEdge = value;
                // The cache is updated before the core shape is written, so the getter returns the
                // new value from then on.
                SetSoftEdge(value);
            }
        }

        private Dratanor.Office.Augmentation.SoftEdge GetSoftEdge(PowerPoint.IShape coreShape)
        {
            SoftEdgeType type = coreShape.SoftEdge.Type;
            float radius = coreShape.SoftEdge.Radius;

            return new Dratanor.Office.Augmentation.SoftEdge(type, radius);
        }

        private void SetSoftEdge(Dratanor.Office.Augmentation.SoftEdge softEdge)
        {
            ISoftEdgeFormat coreSoftEdgeFormat = _coreShape.SoftEdge;
            coreSoftEdgeFormat.Type = softEdge.Type;
            coreSoftEdgeFormat.Radius = softEdge.Radius;
        }
    }
}
