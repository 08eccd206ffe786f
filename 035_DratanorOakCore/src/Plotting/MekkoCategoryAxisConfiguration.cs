/*
 * Immutable snapshot of a mekko category axis: the constructor stores each argument as given, with
 * no null or range checks, and exposes them as get-only properties. Besides the flags, tickmarks,
 * colors and placement, it holds two DataPointerConstraint values, one for category values and one
 * for category sizes, and it has no gridline member.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class MekkoCategoryAxisConfiguration : ICategoryAxisConfiguration
    {
        /// <summary>
        /// The argument order differs from the property order: showLabels comes after both
        /// constraints, and placement comes last.
        /// </summary>
        public MekkoCategoryAxisConfiguration(bool show, TickmarkPosition tickmarkPosition,
            DataPointerConstraint categoryValueConstraint, DataPointerConstraint categorySizeValueConstraint,
            bool showLabels, ModableValue<IColorPointer> labelColor,
            ModableValue<IColorPointer, LinkedColorMode> lineColor, AxisPlacement placement)
        {
            Show = show;
            ShowLabels = showLabels;
            TickmarkPosition = tickmarkPosition;
            CategoryValueConstraint = categoryValueConstraint;
            CategorySizeValueConstraint = categorySizeValueConstraint;
            LabelColor = labelColor;
            LineColor = lineColor;
            Placement = placement;
        }

        public DataPointerConstraint CategorySizeValueConstraint { get; }

        public DataPointerConstraint CategoryValueConstraint { get; }

        public ModableValue<IColorPointer> LabelColor { get; }

        public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

        public AxisPlacement Placement { get; }

        public bool ShowLabels { get; }

        public bool Show { get; }

        public TickmarkPosition TickmarkPosition { get; }
    }
}
