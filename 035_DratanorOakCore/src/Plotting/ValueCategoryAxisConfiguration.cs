/*
 * Holds the settings of a value category axis: whether the axis and its labels show, tickmark
 * position, value constraint, min, max and major values, label and line colors, and placement.
 * Every member is get-only, so an instance cannot change after construction.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.Core.Plotting
{
	public sealed class ValueCategoryAxisConfiguration : ICategoryAxisConfiguration
	{
		public ValueCategoryAxisConfiguration(
			bool show,
			TickmarkPosition tickmarkPosition,
			DataPointerConstraint categoryValueConstraint,
			bool showLabels,
			ModableValue<double, AxisValueMode> minValue,
			ModableValue<double, AxisValueMode> maxValue,
			ModableValue<double> majorValue,
			ModableValue<IColorPointer> labelColor,
			ModableValue<IColorPointer, LinkedColorMode> lineColor,
			AxisPlacement placement
		)
		{
			Show = show;
			ShowLabels = showLabels;
			TickmarkPosition = tickmarkPosition;
			CategoryValueConstraint = categoryValueConstraint;
			// Only minValue and maxValue are checked for null and throw ArgumentNullException;
			// every other argument, including majorValue and both colors, is stored as given.
			MinValue = minValue ?? throw new ArgumentNullException(nameof(minValue));
			MaxValue = maxValue ?? throw new ArgumentNullException(nameof(maxValue));
			MajorValue = majorValue;
			LabelColor = labelColor;
			LineColor = lineColor;
			Placement = placement;
		}

		public DataPointerConstraint CategoryValueConstraint { get; }
		public ModableValue<IColorPointer> LabelColor { get; }
		public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }
		public ModableValue<double> MajorValue { get; }
		public ModableValue<double, AxisValueMode> MaxValue { get; }
		public ModableValue<double, AxisValueMode> MinValue { get; }
		public AxisPlacement Placement { get; }
		public bool ShowLabels { get; }
		public bool Show { get; }
		public TickmarkPosition TickmarkPosition { get; }
	}
}
