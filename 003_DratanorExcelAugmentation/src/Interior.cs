/*
 * Reports a range's solid fill colour by combining the core interior's Color with its ColorIndex.
 * GetColorCore returns null for a DBNull colour, then passes the BGR integer to
 * GetInteriorColorState, which classifies the fill. Only the Solid state yields a colour, so no
 * fill, pattern, gradient and mixed fills all read as null.
 */
using System;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class Interior : IInterior
    {
        /// <summary>
        /// These two sentinel ColorIndex values are the only ones with special handling; every
        /// other index counts as a solid fill.
        /// </summary>
        private const int ColorIndexNone = -4142;
        private const int ColorIndexAutomatic = -4105;

        private readonly Dratanor.Excel.IInterior _coreInterior;

        public Interior(Dratanor.Excel.IInterior coreInterior)
        {
            _coreInterior = coreInterior;
        }

        public OfficeRGB? Background
        {
            get
            {
                return GetColorCore();
            }
        }

        private OfficeRGB? GetColorCore()
        {
            // The colour is read before the state check; DBNull means the cells differ in fill.
            var colorObject = _coreInterior.Color;
            if (Convert.IsDBNull(colorObject))
            {
                return null;
            }
            int colorValue = (int)colorObject;
            var c = OfficeRGB.FromBGR(colorValue);
            // The state check needs the raw BGR integer as well as the interior, because with an
            // automatic index the colour alone decides the state.
            switch (GetInteriorColorState(colorValue, _coreInterior))
            {
                case InteriorColorState.None:
                case InteriorColorState.Pattern:
                case InteriorColorState.Gradient:
                case InteriorColorState.Mixed:
                    return null;
                case InteriorColorState.Solid:
                    return c;
                default:
                    throw new NotSupportedException();
            }
        }

        private enum InteriorColorState
        {
            None,
            Solid,
            Pattern,
            Gradient,
            Mixed
        }

        /// <summary>
        /// Any exception while reading or casting ColorIndex is caught and reported as Mixed, so
        /// Background returns null instead of throwing.
        /// </summary>
        private static InteriorColorState GetInteriorColorState(int bgr, Dratanor.Excel.IInterior interior)
        {
            try
            {
                var colorIndexValue = interior.ColorIndex;
                if (Convert.IsDBNull(colorIndexValue))
                {
                    return InteriorColorState.Mixed;
                }

                switch ((int)colorIndexValue)
                {
                    case ColorIndexNone:
                        return InteriorColorState.None;
                    case ColorIndexAutomatic:
                        // With an automatic index, a BGR of 0xFFFFFF maps to Pattern and 0 maps to
                        // Gradient; a value such as 0x00FF00 falls through to Mixed.
                        if (bgr == 0xFFFFFF)
                        {
                            return InteriorColorState.Pattern;
                        }
                        else if (bgr == 0)
                        {
                            return InteriorColorState.Gradient;
                        }
                        else
                        {
                            return InteriorColorState.Mixed;
                        }
                    default:
                        return InteriorColorState.Solid;
                }
            }
            catch
            {
                return InteriorColorState.Mixed;
            }
        }

    }
}
