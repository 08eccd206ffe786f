/*
 * Holds an immutable pair of label placements for stacked columns: one for labels inside each
 * segment and one for the total of each stack. The With methods return new instances instead of
 * changing this one. Equality compares both placements by data through IsDataEqual. The nested
 * serializer stores the placements under member ids 1 and 2. Its migration fills the inside
 * placement either from an older id 0 value or with a no-label default.
 */
using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings;

public sealed class StackedColumnLabelSettingsContainer : IDataEquatable<StackedColumnLabelSettingsContainer>
{
    private static readonly StackedColumnLabelSettingsContainer s_noLabels =
        new(Plotting.LabelPlacementNone.Instance, Plotting.LabelPlacementNone.Instance);

    public StackedColumnLabelSettingsContainer(Plotting.ILabelPlacement insideLabel, Plotting.ILabelPlacement totalLabel)
    {
        // Null placements are rejected, so an absent label is expressed with
        // LabelPlacementNone.Instance, as NoLabels does for both.
        InsideLabel = insideLabel ?? throw new ArgumentNullException(nameof(insideLabel));
        TotalLabel = totalLabel ?? throw new ArgumentNullException(nameof(totalLabel));
    }

    /// <summary>Placement of inside labels for each segment in a stacked column part.</summary>
    public Plotting.ILabelPlacement InsideLabel { get; }

    /// <summary>Instance with no inside and no total labels.</summary>
    public static StackedColumnLabelSettingsContainer NoLabels => s_noLabels;

    /// <summary>Placement of total column labels, one per stack.</summary>
    public Plotting.ILabelPlacement TotalLabel { get; }

    public bool IsDataEqual(StackedColumnLabelSettingsContainer? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // A null other is never data-equal to an instance.
        if (other is not { } o)
        {
            return false;
        }

        return InsideLabel.IsDataEqual(o.InsideLabel) &&
               TotalLabel.IsDataEqual(o.TotalLabel);
    }

    public StackedColumnLabelSettingsContainer WithInsideLabelPlacement(Plotting.ILabelPlacement insideLabel)
    {
        return new StackedColumnLabelSettingsContainer(insideLabel, TotalLabel);
    }

    public StackedColumnLabelSettingsContainer WithTotalLabelPlacement(Plotting.ILabelPlacement totalLabel)
    {
        return new StackedColumnLabelSettingsContainer(InsideLabel, totalLabel);
    }

    public class Serializer : CompositeSerializer<StackedColumnLabelSettingsContainer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMigration<Plotting.ILabelPlacement>(0);

            RegisterMember<Plotting.ILabelPlacement>(1, "TotalLabel");
            RegisterMember<Plotting.ILabelPlacement>(2, "InsideLabel");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            const uint v0InsideLabel = 0;
            const uint v1InsideLabel = 2;

            // A stored id 2 value means the data already has the current inside-label member, so
            // it is kept as read.
            if (message.IsExplicitlySet(v1InsideLabel))
            {
                return;
            }

            if (message.IsExplicitlySet(v0InsideLabel))
            {
                // Older data kept the inside placement under id 0, so its value is converted by
                // the migrator and written to id 2.
                var insideLabel = LabelPlacementMigrator.MigrateOldInside(message.GetMemberValue<Plotting.ILabelPlacement>(v0InsideLabel));
                message.OverwriteValue(v1InsideLabel, insideLabel);
            }
            else
            {
                // With neither id present, the inside label defaults to no label, while the total
                // label under id 1 is left as read.
                message.SetMigrationDefaultValue(v1InsideLabel, Plotting.LabelPlacementNone.Instance);
            }
        }
    }
}
