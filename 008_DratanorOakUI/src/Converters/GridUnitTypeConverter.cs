/*
 * Extension methods that translate grid unit types between WPF and the Elements primitives, in
 * both directions. Auto, Star and Pixel each map to the member of the same name. Any other value,
 * such as an undefined number cast to the enum, falls out of the switch and throws
 * NotSupportedException naming the value and its enum type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.UI.Converters
{
    public static class GridUnitTypeConverter
    {
        public static Dratanor.Elements.Primitives.GridUnitType ToElements(this System.Windows.GridUnitType value)
        {
            switch (value)
            {
                case System.Windows.GridUnitType.Auto: return Dratanor.Elements.Primitives.GridUnitType.Auto;
                case System.Windows.GridUnitType.Star: return Dratanor.Elements.Primitives.GridUnitType.Star;
                case System.Windows.GridUnitType.Pixel: return Dratanor.Elements.Primitives.GridUnitType.Pixel;
            }

            throw new NotSupportedException($"The unit value '{value}' of the unit type '{typeof(System.Windows.GridUnitType)}' is not supported.");
        }

        /// <summary>
        /// Mirror of ToElements, so converting one of the three supported members there and back
        /// returns the original value.
        /// </summary>
        public static System.Windows.GridUnitType ToWpf(this Dratanor.Elements.Primitives.GridUnitType value)
        {
            switch (value)
            {
                case Dratanor.Elements.Primitives.GridUnitType.Auto: return System.Windows.GridUnitType.Auto;
                case Dratanor.Elements.Primitives.GridUnitType.Star: return System.Windows.GridUnitType.Star;
                case Dratanor.Elements.Primitives.GridUnitType.Pixel: return System.Windows.GridUnitType.Pixel;
            }

            throw new NotSupportedException($"The unit value '{value}' of the unit type '{typeof(Dratanor.Elements.Primitives.GridUnitType)}' is not supported.");
        }
    }
}
