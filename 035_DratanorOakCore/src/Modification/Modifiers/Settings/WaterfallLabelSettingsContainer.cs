/*
 * Holds an immutable pair of label placements for a waterfall chart: one for labels inside bars
 * and one for total labels. ToPlotStyle turns the pair into a plot style whose label-placement
 * stack has five customizations. These put the inside placement on stacked-bar series, outside
 * labels on line series, the total placement on all totals, and outside placement on value-axis
 * and category labels. The With methods return new instances. The nested serializer stores both
 * placements and migrates data that carries only the older inside-label member.
 */
using System;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings;

public sealed class WaterfallLabelSettingsContainer : IDataEquatable<WaterfallLabelSettingsContainer>
{
	/// <summary>
	/// A single shared instance with no placement for either label, returned by NoLabels.
	/// </summary>
	private static readonly WaterfallLabelSettingsContainer s_noLabels = new(LabelPlacementNone.Instance, LabelPlacementNone.Instance);

	public WaterfallLabelSettingsContainer(ILabelPlacement insideLabel, ILabelPlacement totalLabel)
	{
		// Both placements are required. A null argument throws here, and so does any With call
		// that passes null.
		InsideLabel = insideLabel ?? throw new ArgumentNullException(nameof(insideLabel));
		TotalLabel = totalLabel ?? throw new ArgumentNullException(nameof(totalLabel));
	}

	public ILabelPlacement InsideLabel { get; }

	public static WaterfallLabelSettingsContainer NoLabels => s_noLabels;

	public ILabelPlacement TotalLabel { get; }

	public bool IsDataEqual(WaterfallLabelSettingsContainer other)
	{
		// Same reference is equal at once, and a null other is never equal. Otherwise each
		// placement is compared through its own IsDataEqual, not by reference.
		if (this == other) return true;
		if (other is not { } nonNull) return false;
		return InsideLabel.IsDataEqual(nonNull.InsideLabel)
		       && TotalLabel.IsDataEqual(nonNull.TotalLabel);
	}

	/// <summary>
	/// The fixed line, value-axis and category entries do not depend on this container. Only the
	/// stacked-bar and total entries carry its two placements.
	/// </summary>
	public StaticPlotStyle ToPlotStyle()
	{
		// The chained pushes build one stack of five entries in the order written. Keep this order
		// when adding targets, since the stack holds entries in push order.
		return StaticPlotStyle.Empty
		                      .WithLabelPlacement(
			                      StaticCustomizationStack<ILabelPlacement>.Empty
			                                                               .Push(
				                                                               new
					                                                               StaticCustomization<
						                                                               ILabelPlacement
					                                                               >(
						                                                               SeriesLabelsWithPlotKindCustomizationTarget
							                                                               .StackedBar,
						                                                               InsideLabel
					                                                               )
			                                                               )
			                                                               .Push(
				                                                               new
					                                                               StaticCustomization<
						                                                               ILabelPlacement
					                                                               >(
						                                                               SeriesLabelsWithPlotKindCustomizationTarget
							                                                               .Line,
						                                                               Plotting
							                                                               .LabelPlacementOutside
							                                                               .Instance
					                                                               )
			                                                               )
			                                                               .Push(
				                                                               new
					                                                               StaticCustomization<
						                                                               ILabelPlacement
					                                                               >(
						                                                               new
							                                                               AllTotalLabelsCustomizationTarget(),
						                                                               TotalLabel
					                                                               )
			                                                               )
			                                                               .Push(
				                                                               new
					                                                               StaticCustomization<
						                                                               ILabelPlacement
					                                                               >(
						                                                               new
							                                                               AllValueAxisLabelCustomizationTarget(),
						                                                               Plotting
							                                                               .AxisLabelPlacementOutside
							                                                               .All
					                                                               )
			                                                               )
			                                                               .Push(
				                                                               new
					                                                               StaticCustomization<
						                                                               ILabelPlacement
					                                                               >(
						                                                               new
							                                                               AllCategoryLabelCustomizationTarget(),
						                                                               Plotting
							                                                               .AxisLabelPlacementOutside
							                                                               .All
					                                                               )
			                                                               )
		                      );
	}

	/// <summary>
	/// Returns a new container with the given inside placement and keeps the current total
	/// placement. This instance is left unchanged.
	/// </summary>
	public WaterfallLabelSettingsContainer WithInsideLabelPlacement(ILabelPlacement insideLabel)
	{
		return new WaterfallLabelSettingsContainer(insideLabel, TotalLabel);
	}

	/// <summary>
	/// Returns a new container with the given total placement and keeps the current inside
	/// placement.
	/// </summary>
	public WaterfallLabelSettingsContainer WithTotalLabelPlacement(ILabelPlacement totalLabel)
	{
		return new WaterfallLabelSettingsContainer(InsideLabel, totalLabel);
	}

#region Serializer

	/// <summary>
	/// Member ids are assigned as follows: 0 is a migration-only slot for the older inside-label
	/// value, 1 holds TotalLabel, and 2 holds InsideLabel.
	/// </summary>
	public class Serializer : CompositeSerializer<WaterfallLabelSettingsContainer>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Id 0 is registered through RegisterMigration rather than RegisterMember, so no
			// property is bound to it. Migrate reads it as LABEL_OLD.
			RegisterMigration<ILabelPlacement>(0);
			RegisterMember<ILabelPlacement>(1, nameof(TotalLabel));
			RegisterMember<ILabelPlacement>(2, nameof(InsideLabel));
		}

		/// <summary>
		/// Runs only on the inside label. When id 2 was not explicitly set, an old id 0 value is
		/// converted through MigrateOldInside and written to id 2. If neither id is present, the
		/// inside label defaults to none. An explicitly set id 2 is left untouched, even if id 0 is
		/// also present.
		/// </summary>
		protected override void Migrate(IMigrationMessage message)
		{
			const uint LABEL_OLD = 0;
			const uint LABEL = 2;

			if (!message.IsExplicitlySet(LABEL))
			{
				if (message.IsExplicitlySet(LABEL_OLD))
					message.OverwriteValue(LABEL, LabelPlacementMigrator.MigrateOldInside(message.GetMemberValue<ILabelPlacement>(LABEL_OLD)));
				else message.SetMigrationDefaultValue(LABEL, LabelPlacementNone.Instance);
			}
		}
	}

#endregion
}
