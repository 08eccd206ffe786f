/*
 * Serializes the 100%-stacked column plot definition and upgrades older stored forms of it.
 * Configure maps each slot index either to a live property or, through RegisterMigration, to a
 * legacy slot that only Migrate reads. Migrate fills every missing live slot from legacy ones, in
 * an order that matters: margin, then value axes (1 to 11 to 12), then border thickness, then a
 * style built from slots 12, 7 and 14, then colors, then connectors in 18. After that, auxiliary
 * shapes are migrated and disabled connectors are removed. GetInitialStaticPlotStyle turns legacy
 * axis and label flags into style customization stacks.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class Stacked100ColumnPlotDefinition
{
	/// <summary>A serializer for the <see cref="Stacked100ColumnPlotDefinition" /> type.</summary>
	public sealed class Serializer : CompositeSerializer<Stacked100ColumnPlotDefinition>
	{
		/// <summary>
		/// Builds a style from legacy settings by pushing entries onto four customization stacks.
		/// It then passes the label stack through StaticPlotStyleMigrator, which splits it into
		/// placements and visibilities. The collected category-axis line colors are handed to
		/// WithFillColor.
		/// </summary>
		private static StaticPlotStyle GetInitialStaticPlotStyle(
			ImmutableArray<ValueAxisSettings> valueAxisSettings,
			Maybe<Stacked100ColumnLabelSettingsContainer> labelSettings,
			ICategoryAxisSettings categoryAxisSettings)
		{
			// The stack is seeded with the default placement for all auxiliary labels before any
			// axis- or series-specific entries are pushed.
			var labels = StaticCustomizationStack<ILabelPlacement>.Empty
				.Push(new StaticCustomization<ILabelPlacement>(
					new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance));
			var lines = StaticCustomizationStack<double>.Empty;
			var lineColors = StaticCustomizationStack<IColorPointer>.Empty;
			var fontColors = StaticCustomizationStack<IFontColorValue>.Empty;

			foreach (var valueAxisSetting in valueAxisSettings)
			{
				// A hidden value axis contributes nothing: no line thickness, no label placement
				// and no gridline entry.
				if (valueAxisSetting.ShowAxis)
				{
					// Every visible axis gets a line thickness of 0.1, keyed by its own axis key.
					lines = lines.Push(new StaticCustomization<double>(
						new SingleValueAxisCustomizationTarget(valueAxisSetting.Key), 0.1));

					// With major labels shown, every axis label is placed outside; otherwise only
					// the endpoint labels are.
					if (valueAxisSetting.ShowMajorLabels)
					{
						labels = labels.Push(new StaticCustomization<ILabelPlacement>(
							new ValueAxisLabelCustomizationTarget(valueAxisSetting.Key),
							AxisLabelPlacementOutside.All));
					}
					else
					{
						labels = labels.Push(new StaticCustomization<ILabelPlacement>(
							new ValueAxisLabelCustomizationTarget(valueAxisSetting.Key),
							AxisLabelPlacementOutside.Endpoints));
					}

					// The gridline target carries no axis key, so two visible axes with gridlines
					// push two identical entries.
					if (valueAxisSetting.ShowGridlines)
					{
						lines = lines.Push(new StaticCustomization<double>(
							new ValueAxisGridlinesCustomizationTarget(), 0.1));
					}
				}
			}

			// Legacy label settings decide where default series labels sit inside the column;
			// without them, labels are centered inside.
			if (labelSettings.HasValue)
			{
				labels = labels.Push(new StaticCustomization<ILabelPlacement>(
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
					labelSettings.Value.InsideLabel));
			}
			else
			{
				labels = labels.Push(new StaticCustomization<ILabelPlacement>(
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
					LabelPlacementInside.Center
				));
			}

			// Only the concrete CategoryAxisSettings type contributes here; any other
			// ICategoryAxisSettings leaves the stacks unchanged.
			if (categoryAxisSettings is CategoryAxisSettings settings)
			{
				// A hidden category axis is expressed as a line thickness of 0 rather than as a
				// visibility flag.
				if (!settings.ShowAxis)
				{
					lines = lines.Push(new StaticCustomization<double>(
						new CategoryAxisCustomizationTarget(), 0));
				}

				if (settings.ShowLabels)
				{
					labels = labels.Push(new StaticCustomization<ILabelPlacement>(
						new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All));
				}

				// The label color becomes a font color only when it is set manually; an automatic
				// color pushes nothing.
				if (settings.LabelColor.Mode == SettingMode.Manual)
				{
					fontColors = fontColors.Push(new StaticCustomization<IFontColorValue>(
						new CategoryAxisCustomizationTarget(), new ActualFontColorValue(settings.LabelColor.Value)));
				}

				// Manual mode pushes the line's own color. LinkToLabel copies the label color, but
				// only when that label color is manual. Every other combination pushes no line
				// color.
				switch (settings.LineColor.Mode)
				{
					case LinkedColorMode.Manual:
						lineColors = lineColors.Push(new StaticCustomization<IColorPointer>(
							new CategoryAxisCustomizationTarget(), settings.LineColor.Value));
						break;
					case LinkedColorMode.LinkToLabel
						when settings.LabelColor.Mode == SettingMode.Manual:
						lineColors = lineColors.Push(new StaticCustomization<IColorPointer>(
							new CategoryAxisCustomizationTarget(), settings.LabelColor.Value));
						break;
				}
			}

			// The result replaces the label stack, and its visibilities become the style's
			// visibility stack.
			var migratedPlacements = StaticPlotStyleMigrator.MigrateLabelPlacement(labels);
			labels = migratedPlacements.Placements;
			var visibility = migratedPlacements.LabelVisibilities;

			return StaticPlotStyle.Empty
				.WithLabelPlacement(labels)
				.WithVisibility(visibility)
				.WithFillColor(lineColors)
				.WithLineThickness(lines)
				.WithFontColor(fontColors);
		}

		/// <inheritdoc />
		protected override void Configure()
		{
			SkipConstructor = true;

			// Indices are the stored identity of each value. Slots 1, 3, 4, 6, 7, 8, 9 and 11 are
			// legacy-only and feed Migrate, while the remaining slots back properties.
			RegisterMember<PlotDefinitionKey>(0, nameof(Key));
			RegisterMigration<ValueAxisSettings>(1);
			RegisterMember<SeriesStructure>(2, nameof(Series));
			RegisterMigration<ILegacyChartColorKey>(3);
			RegisterMigration<ImmutableArray<IModifierAuxiliary>>(4);
			RegisterMember<ModableValue<double, SizeSettingMode>>(5, nameof(Width));
			RegisterMigration<Thickness>(6);
			RegisterMigration<Stacked100ColumnLabelSettingsContainer>(7);
			RegisterMigration<Color>(8);
			RegisterMigration<BorderThicknessMode>(9);
			RegisterMember<ModableValue<Thickness>>(10, nameof(Margin));
			RegisterMigration<ImmutableArray<ValueAxisSettings>>(11);
			RegisterMember<ImmutableArray<ValueAxisSettings>>(12, nameof(ValueAxisSettings));
			RegisterMember<double>(13, nameof(BorderThickness));
			RegisterMember<ICategoryAxisSettings>(14, nameof(CategoryAxis));
			RegisterMember<StaticPlotStyle>(15, nameof(Style));
			RegisterMember<IColorPointer>(16, nameof(BorderColor));
			RegisterMember<IColorSchemePointer>(17, nameof(ColorKey));
			RegisterMember<ImmutableArray<IModifierAuxiliary>>(18, nameof(Auxiliaries));
			RegisterMember<ImmutableArray<IAuxiliaryShape>>(19, nameof(AuxiliaryShapes));
		}

		/// <inheritdoc />
		protected override void Migrate(IMigrationMessage message)
		{
			// Copy from obsolete properties.
			message.SetMigrationDefaultValue(14,
				CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo,
					false));
			// The empty default lets the connector step below read slot 4 even from documents that
			// never stored it.
			message.SetMigrationDefaultValue(4, ImmutableArray<IModifierAuxiliary>.Empty);
			// An explicitly stored legacy thickness in slot 6 becomes a manual margin; otherwise
			// the inherited default of 4 is used.
			if (!message.IsExplicitlySet(10))
			{
				var margin = message.IsExplicitlySet(6)
					? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(6))
					: s_defaultMargin;
				message.OverwriteValue(10, margin);
			}

			// A single legacy axis is wrapped into a one-element array, but only when no array
			// form (slot 11) is present.
			if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(11))
			{
				var axisSettings = message.GetMemberValue<ValueAxisSettings>(1);
				message.OverwriteValue(11, ImmutableArray.Create(axisSettings));
			}

			// This runs after the previous step, so a document holding only slot 1 flows 1 to 11
			// to 12. Every axis is forced to the percent number format.
			if (message.IsExplicitlySet(11) && !message.IsExplicitlySet(12))
			{
				var valueAxisSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(11);

				for (var index = 0; index < valueAxisSettings.Length; index++)
				{
					valueAxisSettings = valueAxisSettings.SetItem(index,
						valueAxisSettings[index].WithNumberFormatSettings(NumberFormatSettingsContainer.Percent));
				}
				
				message.OverwriteValue(12, valueAxisSettings);
			}

			// Border thickness defaults to 0.0 unless a legacy mode is stored in slot 9, in which
			// case that mode's numeric equivalent is used.
			if (!message.IsExplicitlySet(13))
			{
				var borderThickness = 0.0;
				if (message.IsExplicitlySet(9))
				{
					borderThickness = message.GetMemberValue<BorderThicknessMode>(9)
						.GetMigratedNumeric();
				}

				message.OverwriteValue(13, borderThickness);
			}

			// The style is derived only after slots 12 and 14 have been settled above, because
			// GetInitialStaticPlotStyle reads both.
			if (!message.IsExplicitlySet(15))
			{
				var settings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(12);
				var labelSettings = message.GetMemberValueMaybe<Stacked100ColumnLabelSettingsContainer>(7);
				var categoryAxisSettings = message.GetMemberValue<ICategoryAxisSettings>(14);
				var style = GetInitialStaticPlotStyle(settings, labelSettings, categoryAxisSettings);
				message.OverwriteValue(15, style);
			}

			// Convert
			ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 8, 16);
			// Legacy color and scheme keys in slots 8 and 3 are converted into the pointer slots
			// 16 and 17.
			ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 3, 17);

			// Create connectors.
			if (!message.IsExplicitlySet(18))
			{
				// The plot key seeds the generated connector key, tying the connector to this plot
				// definition.
				var key = message.GetMemberValue<PlotDefinitionKey>(0);
				var auxiliaries = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(4);

				// At most one connector is added, and only when the auxiliaries contain none, so
				// existing connectors are kept as they are.
				if (auxiliaries.OfType<ConnectorModifierAuxiliary>().IsEmpty())
				{
					auxiliaries = auxiliaries.Add(
						new ConnectorModifierAuxiliary(
							ConnectorMigrator.GenerateKey(key)
							));
				}

				message.OverwriteValue(18, auxiliaries);
			}

			// Runs after slots 18 and 15 are final, because it reads auxiliaries and style and can
			// rewrite them along with slot 19.
			AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(18, 19, 15, ref message);
			// Values are read back after the shape migration because that call may have changed
			// slots 18 and 15.
			var validatedAuxiliaries = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(18);
			var validatedStyle = message.GetMemberValue<StaticPlotStyle>(15);
			
			// Connectors way for "data point" to "axis/axes" are currently disabled.
			message.OverwriteValue(18, 
				ConnectorMigrator.RemoveDisabledConnectors(validatedAuxiliaries, validatedStyle));
		}
	}
}
