/*
 * Exposes a core shape's 3-D format as a cached ThreeD value built from the core Visible flag
 * only; it is read on first access and replaced by the setter, which passes the value on to
 * SetThreeD.
 */
using System;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal partial class ThreeDBase
    {
        private readonly PowerPoint.IShape _coreShape;

        private ThreeD _threeD;

        public ThreeDBase(PowerPoint.IShape coreShape)
        {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
        }

        public ThreeD ThreeD
        {
            get
            {
                if (_threeD == null) _threeD = GetThreeD(_coreShape);
                return _threeD;
            }
            set
            {
                _threeD = value;
                SetThreeD(value);
            }
        }

        private ThreeD GetThreeD(PowerPoint.IShape coreShape)
        {
            return new ThreeD(coreShape.ThreeD.Visible);
        }

        private void SetThreeD(ThreeD threeD)
        {
            IThreeDFormat coreThreeD = _coreShape.ThreeD;

            // A hidden value turns off the core 3-D format and returns at once.
            if (!threeD.Visible)
            {
                coreThreeD.Visible = false;
                return;
            }
        }
    }
}
