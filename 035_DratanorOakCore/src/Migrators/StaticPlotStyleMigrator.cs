/*
 * Migrates static plot label styling in two ways. MigrateLabelPlacement splits a placement stack
 * into placements and a parallel visibility stack, turning "no placement" entries into hidden
 * labels. MigrateToSupportFullSeriesLabels retargets all-series label customizations in both the
 * placement and visibility stacks to the default series label type. It then adds a far-outside
 * placement for full series labels. Both methods build new stacks rather than editing the ones
 * passed in.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Migrators;

public static class StaticPlotStyleMigrator
{
    /// <summary>
    /// For example, customizations [A: None, B: Inside.Center] give placements [B: Inside.Center]
    /// and visibilities [A: false, B: true], with order preserved in both.
    /// </summary>
    public static (StaticCustomizationStack<ILabelPlacement> Placements, StaticCustomizationStack<bool>
        LabelVisibilities) MigrateLabelPlacement(StaticCustomizationStack<ILabelPlacement> placements)
    {
        // Capacity is the input count. Visibilities always reach it, while placements reach it
        // only when no entry is LabelPlacementNone.
        var newPlacements = ImmutableArray.CreateBuilder<StaticCustomization<ILabelPlacement>>(placements.Customizations.Length);
        var newLabelVisibilities = ImmutableArray.CreateBuilder<StaticCustomization<bool>>(placements.Customizations.Length);

        foreach (StaticCustomization<ILabelPlacement> placementCustomization in placements.Customizations)
        {
            if (placementCustomization.Value is LabelPlacementNone)
            {
                newLabelVisibilities.Add(
                    new StaticCustomization<bool>(placementCustomization.Target, false));
            }
            else
            {
                newPlacements.Add(placementCustomization);
                newLabelVisibilities.Add(
                    new StaticCustomization<bool>(placementCustomization.Target, true));
            }
        }

        // MoveToImmutable requires Count to equal Capacity, which holds only for visibilities.
        // Placements may be shorter, so they use ToImmutable.
        return (new StaticCustomizationStack<ILabelPlacement>(newPlacements.ToImmutable()),
            new StaticCustomizationStack<bool>(newLabelVisibilities.MoveToImmutable()));
    }

    public static StaticPlotStyle MigrateToSupportFullSeriesLabels(StaticPlotStyle staticPlotStyle)
    {
        StaticCustomizationStack<ILabelPlacement> placements = staticPlotStyle
            .LabelPlacement
            .MigrateAllLabelTargetToDefaultType();

        StaticCustomizationStack<bool> labelVisibilities = staticPlotStyle
            .Visibility
            .MigrateAllLabelTargetToDefaultType();

        // The full-series placement is pushed onto placements only, and labelVisibilities gets no
        // matching entry.
        placements = placements.Push(
            StaticCustomization.Create(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
                (ILabelPlacement)LabelPlacementSeriesOutside.Far));

        return staticPlotStyle
            .WithLabelPlacement(placements)
            .WithVisibility(labelVisibilities);
    }

    /// <summary>
    /// Replaces the target of each AllSeriesLabelCustomizationTarget entry with the default series
    /// label type, keeping its value and position; other entries are reused as they are. The
    /// attribute tells the trimmer which members of T must be preserved.
    /// </summary>
    private static StaticCustomizationStack<T> MigrateAllLabelTargetToDefaultType<
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]
        T>(this StaticCustomizationStack<T> stack)
    {
        return stack
            .Customizations
            .Select(customization => customization.Target is AllSeriesLabelCustomizationTarget
                ? StaticCustomization.Create<T>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), customization.Value)
                : customization)
            .ToImmutableArray()
            .Pipe(StaticCustomizationStack.Create);
    }
}
