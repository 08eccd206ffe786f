/*
 * Keeps the inside-label placement for Stacked100 bar plots in an immutable object and defines its
 * storage layout. The only placement, InsideLabel, must be non-null in the constructor, and
 * WithInsideLabelPlacement replaces it by creating a new instance. The nested Serializer stores
 * InsideLabel as member 1. During Migrate it converts an older member 0 placement when member 1 is
 * missing.
 */
using System;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Grunt.Configuration;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings
{
    public sealed class Stacked100BarLabelSettingsContainer
    {
        public Stacked100BarLabelSettingsContainer(ILabelPlacement insideLabel)
        {
            this.InsideLabel = insideLabel ?? throw new ArgumentNullException(nameof(insideLabel));
        }

        public ILabelPlacement InsideLabel { get; }

        public static Stacked100BarLabelSettingsContainer NoLabels => s_noLabels;

        /// <summary>
        /// A plain method, since this class implements no IDataEquatable interface. A null other
        /// gives false, and identical references give true without comparing placements.
        /// </summary>
        public bool IsDataEqual(Stacked100BarLabelSettingsContainer other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            if (other is not Stacked100BarLabelSettingsContainer that) return false;

            return this.InsideLabel.IsDataEqual(that.InsideLabel);
        }

        public Stacked100BarLabelSettingsContainer WithInsideLabelPlacement(ILabelPlacement insideLabel)
            => new Stacked100BarLabelSettingsContainer(insideLabel);

        private static readonly Stacked100BarLabelSettingsContainer s_noLabels
            = new Stacked100BarLabelSettingsContainer(LabelPlacementNone.Instance);

        public class Serializer : CompositeSerializer<Stacked100BarLabelSettingsContainer>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                this.RegisterMigration<ILabelPlacement>(0);
                this.RegisterMember<ILabelPlacement>(1, nameof(InsideLabel));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                const uint OLD_VALUE_ID = 0;
                const uint NEW_VALUE_ID = 1;

                // If member 1 is already present, the data is current and nothing is rewritten.
                if (message.IsExplicitlySet(NEW_VALUE_ID)) return;
                if (message.IsExplicitlySet(OLD_VALUE_ID))
                {
                    var oldValue = message.GetMemberValue<ILabelPlacement>(OLD_VALUE_ID);
                    var newValue = LabelPlacementMigrator.MigrateOldInside(oldValue);
                    message.OverwriteValue(NEW_VALUE_ID, newValue);
                }
                else
                {
                    // If no member is present at all, InsideLabel is left as none, the same
                    // placement NoLabels uses.
                    message.SetMigrationDefaultValue(NEW_VALUE_ID, defaultValue: LabelPlacementNone.Instance);
                }
            }
        }
    }
}
