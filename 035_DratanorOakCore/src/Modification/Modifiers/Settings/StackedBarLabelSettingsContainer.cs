/*
 * Holds two label placements for stacked bar plots, InsideLabel and TotalLabel, in an immutable
 * container with a serializer. Both placements must be non-null. Equality requires both to report
 * data equality, and each With method swaps one placement while copying the other. The serializer
 * keeps TotalLabel in member 1 and InsideLabel in member 2, and migration derives only
 * InsideLabel, from the older member 0.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Grunt.Configuration;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings
{
    public sealed class StackedBarLabelSettingsContainer : IDataEquatable<StackedBarLabelSettingsContainer>
    {
        public StackedBarLabelSettingsContainer(ILabelPlacement insideLabel, ILabelPlacement totalLabel)
        {
            this.InsideLabel = insideLabel ?? throw new ArgumentNullException(nameof(insideLabel));
            this.TotalLabel = totalLabel ?? throw new ArgumentNullException(nameof(totalLabel));
        }

        public ILabelPlacement InsideLabel { get; }

        public static StackedBarLabelSettingsContainer NoLabels => s_noLabels;

        public ILabelPlacement TotalLabel { get; }

        public bool IsDataEqual(StackedBarLabelSettingsContainer other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            if (other is not StackedBarLabelSettingsContainer that) return false;

            // Both placements must match; a difference in either one returns false.
            return this.InsideLabel.IsDataEqual(that.InsideLabel)
                && this.TotalLabel.IsDataEqual(that.TotalLabel);
        }

        public StackedBarLabelSettingsContainer WithInsideLabelPlacement(ILabelPlacement insideLabel)
            => new StackedBarLabelSettingsContainer(insideLabel, this.TotalLabel);

        public StackedBarLabelSettingsContainer WithTotalLabelPlacement(ILabelPlacement totalLabel)
            => new StackedBarLabelSettingsContainer(this.InsideLabel, totalLabel);

        /// <summary>
        /// Both placements are none in the shared NoLabels instance.
        /// </summary>
        private static readonly StackedBarLabelSettingsContainer s_noLabels
            = new StackedBarLabelSettingsContainer(LabelPlacementNone.Instance, LabelPlacementNone.Instance);

        public class Serializer : CompositeSerializer<StackedBarLabelSettingsContainer>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                this.RegisterMigration<ILabelPlacement>(0);
                // The ids differ from the single-label containers: here member 1 is TotalLabel,
                // and the old member 0 maps to InsideLabel at member 2.
                this.RegisterMember<ILabelPlacement>(1, nameof(TotalLabel));
                this.RegisterMember<ILabelPlacement>(2, nameof(InsideLabel));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                const uint OLD_VALUE_ID = 0;
                // NEW_VALUE_ID is 2 here, so the migrated value lands in InsideLabel, not
                // TotalLabel.
                const uint NEW_VALUE_ID = 2;

                if (message.IsExplicitlySet(NEW_VALUE_ID)) return;
                if (message.IsExplicitlySet(OLD_VALUE_ID))
                {
                    var oldValue = message.GetMemberValue<ILabelPlacement>(OLD_VALUE_ID);
                    var newValue = LabelPlacementMigrator.MigrateOldInside(oldValue);
                    message.OverwriteValue(NEW_VALUE_ID, newValue);
                }
                else
                {
                    // Migrate never writes member 1, so TotalLabel gets no value or default from
                    // this method.
                    message.SetMigrationDefaultValue(NEW_VALUE_ID, defaultValue: LabelPlacementNone.Instance);
                }
            }
        }
    }
}
