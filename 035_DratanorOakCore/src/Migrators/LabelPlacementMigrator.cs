/*
 * Converts legacy chart label placement data into current ILabelPlacement values and per-chart
 * settings containers. The bar, column and funnel entry points accept only a LegacyLabelPlacement.
 * They read its internal and external enum placements and turn each enum into a placement object
 * through the private Migrate extension methods. The funnel keeps only the internal placement.
 * MigrateOldInside separately replaces the legacy Base, Center and End placement objects with
 * inside placements that hide overflow.
 */
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using System;
using Dratanor.Library;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Migrators;

public static class LabelPlacementMigrator
{
	public static StackedBarLabelSettingsContainer MigrateBarLabelPlacement(
		[NotNull]
		ILabelPlacementV1 labelPlacement)
	{
		// Only LegacyLabelPlacement can be migrated, so any other ILabelPlacementV1
		// implementation, including a newly added one, throws ArgumentException here and in the
		// column and funnel methods.
		if (!(labelPlacement is LegacyLabelPlacement legacyLabelPlacement))
		{
			throw new ArgumentException("Type not supported for migration", nameof(labelPlacement));
		}

		// This resolves to the private InternalLabelPlacement extension below, so for example
		// Center becomes LabelPlacementInside.Center and None becomes LabelPlacementNone.Instance.
		ILabelPlacement internalPlacement = legacyLabelPlacement
			.InternalPlacement
			.Migrate();

		ILabelPlacement externalPlacement = legacyLabelPlacement
			.ExternalPlacement
			.Migrate();

		return new StackedBarLabelSettingsContainer(
			internalPlacement,
			externalPlacement);
	}

	/// <summary>
	/// This is the same conversion as the bar method and differs only in the container type it
	/// produces.
	/// </summary>
	internal static StackedColumnLabelSettingsContainer MigrateColumnLabelPlacement(ILabelPlacementV1 labelPlacement)
	{
		if (!(labelPlacement is LegacyLabelPlacement legacyLabelPlacement))
		{
			throw new ArgumentException("Type not supported for migration", nameof(labelPlacement));
		}

		ILabelPlacement internalPlacement = legacyLabelPlacement
			.InternalPlacement
			.Migrate();

		ILabelPlacement externalPlacement = legacyLabelPlacement
			.ExternalPlacement
			.Migrate();

		return new StackedColumnLabelSettingsContainer(
			internalPlacement,
			externalPlacement);
	}

	internal static FunnelPlotLabelSettingsContainer MigrateFunnelPlotLabelPlacement(
		ILabelPlacementV1 labelPlacement)
	{
		if (!(labelPlacement is LegacyLabelPlacement legacyLabelPlacement))
		{
			throw new ArgumentException("Type not supported for migration", nameof(labelPlacement));
		}

		ILabelPlacement internalPlacement = legacyLabelPlacement
			.InternalPlacement
			.Migrate();

		// The FunnelPlot can only have InternalPlacement because it is a plot where the measured axis
		// is horizontal and every other plot has the measured axis vertical.
		return new FunnelPlotLabelSettingsContainer(internalPlacement);
	}

	/// <summary>
	/// Maps the three legacy inside placement objects to LabelPlacementInside with the matching
	/// alignment and OverflowStrategy.Hidden, so a LegacyLabelPlacementEnd becomes Inside(End,
	/// Hidden). Any other placement, including null, falls to the default branch and is returned as
	/// it is.
	/// </summary>
	internal static ILabelPlacement MigrateOldInside(ILabelPlacement old)
	{
		switch (old)
		{
			case LegacyLabelPlacementBase:
				return new LabelPlacementInside(InsideLabelAlignment.Base, OverflowStrategy.Hidden);

			case LegacyLabelPlacementCenter:
				return new LabelPlacementInside(InsideLabelAlignment.Center, OverflowStrategy.Hidden);

			case LegacyLabelPlacementEnd:
				return new LabelPlacementInside(InsideLabelAlignment.End, OverflowStrategy.Hidden);

			default:
				return old;
		}
	}

	/// <summary>
	/// Both None enums map to the shared LabelPlacementNone.Instance. A value outside the listed
	/// members, such as an undefined integer cast to the enum, throws InvalidOperationException
	/// rather than being silently dropped.
	/// </summary>
	private static ILabelPlacement Migrate(this ExternalLabelPlacement externalPlacement)
	{
		return externalPlacement switch
		{
			ExternalLabelPlacement.None => LabelPlacementNone.Instance,
			ExternalLabelPlacement.Outside => LabelPlacementOutside.Instance,

			_ => throw new InvalidOperationException("Enum value missing from switch-case"),
		};
	}

	private static ILabelPlacement Migrate(this InternalLabelPlacement internalPlacement)
	{
		return internalPlacement switch
		{
			InternalLabelPlacement.None => LabelPlacementNone.Instance,
			InternalLabelPlacement.Center => LabelPlacementInside.Center,
			InternalLabelPlacement.Base => LabelPlacementInside.Base,
			InternalLabelPlacement.End => LabelPlacementInside.End,

			_ => throw new InvalidOperationException("Enum value missing from switch-case"),
		};
	}
}
