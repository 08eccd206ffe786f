/*
 * Immutable settings for a value category axis that can be compared, copied with one member
 * changed, and read back from older stored forms. Each With method builds a new instance that
 * keeps every current member except the one replaced, and the explicit interface members forward
 * to these methods. The nested Serializer maps members to numbered slots, and its Migrate step
 * fills the newer color slots from older ones.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.Plotting
{
	public sealed class ValueCategoryAxisSettings : ICategoryAxisSettings, IDataEquatable<ICategoryAxisSettings>, IAutomaticCategoryAxisVariant
	{
		public sealed class Serializer : CompositeSerializer<ValueCategoryAxisSettings>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<bool>(0, nameof(ShowAxis));
				// Slots 1, 7 and 8 are registered only as migrations; they hold Color-based values
				// that Migrate reads to fill slots 10 and 11.
				RegisterMigration<Color>(1);
				RegisterMember<TickmarkPosition>(2, nameof(TickmarkPosition));
				RegisterMember<ModableValue<double, AxisValueMode>>(3, nameof(MinValue));
				RegisterMember<ModableValue<double, AxisValueMode>>(4, nameof(MaxValue));
				RegisterMember<ModableValue<double>>(5, nameof(MajorValue));
				RegisterMember<bool>(6, nameof(ShowLabels));
				RegisterMigration<ModableValue<Color>>(7);
				RegisterMigration<ModableValue<Color, LinkedColorMode>>(8);
				RegisterMember<AxisPlacement>(9, nameof(Placement));
				RegisterMember<ModableValue<IColorPointer>>(10, nameof(LabelColor));
				RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(11, nameof(LineColor));
			}

			/// <summary>
			/// Order matters here: slot 7 is filled from slot 1 before slot 7 is passed on toward
			/// slot 10, so a value read from slot 1 is already in place when slot 7 is migrated.
			/// </summary>
			protected override void Migrate(IMigrationMessage message)
			{
				// Gives ShowLabels, slot 6, a migration default of true.
				message.SetMigrationDefaultValue(6, true);

				// A plain Color in slot 1 becomes a Manual ModableValue<Color> in slot 7, but only
				// when slot 7 was not set explicitly; an explicit slot 7 value takes precedence.
				if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(7))
				{
					var newManual = ModableValue<Color>.Manual(message.GetMemberValue<Color>(1));
					message.OverwriteValue(7, newManual);
				}

				// Slot 8 gets a migration default of LinkToLabel mode, and slot 9 one of
				// AxisPlacement.Origo.
				message.SetMigrationDefaultValue(8, ModableValue<Color, LinkedColorMode>.Create(LinkedColorMode.LinkToLabel));
				message.SetMigrationDefaultValue(9, AxisPlacement.Origo);

				// Hands the Color-based slots 7 and 8 to ColorPointerMigrator with target slots 10
				// and 11, whose IColorPointer types match LabelColor and LineColor.
				ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 7, 10);
				ColorPointerMigrator.Migrate<ModableValue<Color, LinkedColorMode>, ModableValue<IColorPointer, LinkedColorMode>>(message, 8, 11);

			}
		}

		/// <summary>
		/// Builds default settings: labels shown; min, max and major values automatic; label color
		/// inheriting s_color; line color s_color in Inherit mode. Placement defaults to Origo.
		/// </summary>
		public static ValueCategoryAxisSettings Create(bool visible, TickmarkPosition tickmarkPosition, AxisPlacement placement = AxisPlacement.Origo)
		{
			return new ValueCategoryAxisSettings(visible, showLabels: true, tickmarkPosition, ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic),
				ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic), ModableValue<double>.Automatic(), ModableValue<IColorPointer>.Inherit(s_color),
				ModableValue<IColorPointer, LinkedColorMode>.Create(s_color, LinkedColorMode.Inherit), placement);
		}
		/// <summary>
		/// Throws ArgumentNullException for a null minValue, maxValue or majorValue, while
		/// labelColor and lineColor are stored without a check. Assignment order has no effect,
		/// since each parameter sets only its own property.
		/// </summary>
		public ValueCategoryAxisSettings(bool showAxis, bool showLabels, TickmarkPosition tickmarkPosition, ModableValue<double, AxisValueMode> minValue, ModableValue<double, AxisValueMode> maxValue, ModableValue<double> majorValue, ModableValue<IColorPointer> labelColor, ModableValue<IColorPointer, LinkedColorMode> lineColor, AxisPlacement placement)
		{
			ShowAxis = showAxis;
			LabelColor = labelColor;
			LineColor = lineColor;
			Placement = placement;
			ShowLabels = showLabels;
			TickmarkPosition = tickmarkPosition;
			MinValue = minValue ?? throw new ArgumentNullException(nameof(minValue));
			MaxValue = maxValue ?? throw new ArgumentNullException(nameof(maxValue));
			MajorValue = majorValue ?? throw new ArgumentNullException(nameof(majorValue));
		}

		/// <summary>
		/// Shared default gray, RGB 80, 80, 80, which Create uses for both the label and line
		/// colors.
		/// </summary>
		public readonly static ColorPointer s_color = ColorPointer.FromRgb(80, 80, 80);

		public ModableValue<IColorPointer> LabelColor { get; }
		public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }
		public ModableValue<double> MajorValue { get; }
		public ModableValue<double, AxisValueMode> MaxValue { get; }
		public ModableValue<double, AxisValueMode> MinValue { get; }
		public AxisPlacement Placement { get; }

		public bool ShowAxis { get; }
		public bool ShowLabels { get; }
		public TickmarkPosition TickmarkPosition { get; }

		ICategoryAxisSettings ICategoryAxisSettings.WithLabelColor(ModableValue<IColorPointer> labelColor)
		{
			return WithLabelColor(labelColor);
		}

		ICategoryAxisSettings ICategoryAxisSettings.WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor)
		{
			return WithLineColor(lineColor);
		}

		ICategoryAxisSettings ICategoryAxisSettings.WithPlacement(AxisPlacement placement)
		{
			return WithPlacement(placement);
		}

		ICategoryAxisSettings ICategoryAxisSettings.WithShowAxis(bool showAxis)
		{
			return WithShowAxis(showAxis);
		}

		ICategoryAxisSettings ICategoryAxisSettings.WithShowLabels(bool showLabels)
		{
			return WithShowLabels(showLabels);
		}

		ICategoryAxisSettings ICategoryAxisSettings.WithTickmarkPosition(TickmarkPosition tickmarkPosition)
		{
			return WithTickmarkPosition(tickmarkPosition);
		}

		/// <summary>
		/// Equal references return true at once; any other kind of ICategoryAxisSettings, or null,
		/// returns false.
		/// </summary>
		public bool IsDataEqual(ICategoryAxisSettings other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is not ValueCategoryAxisSettings otherT)
				return false;

			// Booleans and enums compare with ==, the modable values with their own IsDataEqual,
			// and the && chain stops at the first difference.
			return ShowAxis == otherT.ShowAxis &&
				   TickmarkPosition == otherT.TickmarkPosition &&
				   ShowLabels == otherT.ShowLabels &&
				   MinValue.IsDataEqual(otherT.MinValue) &&
				   MaxValue.IsDataEqual(otherT.MaxValue) &&
				   MajorValue.IsDataEqual(otherT.MajorValue) &&
				   LabelColor.IsDataEqual(otherT.LabelColor) &&
				   LineColor.IsDataEqual(otherT.LineColor) &&
				   Placement == otherT.Placement;
		}

		/// <summary>
		/// Each With method passes on every current member unchanged except the one named. For
		/// example, WithShowAxis(false) on a visible axis yields a new hidden axis with the same
		/// colors, range and placement, while this instance stays as it was.
		/// </summary>
		public ValueCategoryAxisSettings WithLabelColor(ModableValue<IColorPointer> labelColor)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, MinValue, MaxValue, MajorValue, labelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, MinValue, MaxValue, MajorValue, LabelColor, lineColor, Placement);
		}

		public ValueCategoryAxisSettings WithMajorValue(ModableValue<double> majorValue)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, MinValue, MaxValue, majorValue, LabelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithMaxValue(ModableValue<double, AxisValueMode> maxValue)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, MinValue, maxValue, MajorValue, LabelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithMinValue(ModableValue<double, AxisValueMode> minValue)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, minValue, MaxValue, MajorValue, LabelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithPlacement(AxisPlacement placement)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, TickmarkPosition, MinValue, MaxValue, MajorValue, LabelColor, LineColor, placement);
		}

		public ValueCategoryAxisSettings WithShowAxis(bool showAxis)
		{
			return new ValueCategoryAxisSettings(showAxis, ShowLabels, TickmarkPosition, MinValue, MaxValue, MajorValue, LabelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithShowLabels(bool showLabels)
		{
			return new ValueCategoryAxisSettings(ShowAxis, showLabels, TickmarkPosition, MinValue, MaxValue, MajorValue, LabelColor, LineColor, Placement);
		}

		public ValueCategoryAxisSettings WithTickmarkPosition(TickmarkPosition tickmarkPosition)
		{
			return new ValueCategoryAxisSettings(ShowAxis, ShowLabels, tickmarkPosition, MinValue, MaxValue, MajorValue, LabelColor, LineColor, Placement);
		}
	}
}
