/*
 * Stores the label placement for funnel plots in an immutable container and describes its
 * serialized form. Two containers are equal when their placements report data equality.
 * WithLabelPlacement returns a new container rather than editing this one, and NoLabel hands out a
 * single shared instance with no placement. On load, the nested Serializer reads the current
 * placement from member 1, converts an older member 0 placement if only that exists, and otherwise
 * defaults to none.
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
    public sealed class FunnelPlotLabelSettingsContainer : IDataEquatable<FunnelPlotLabelSettingsContainer>
    {
        public FunnelPlotLabelSettingsContainer(ILabelPlacement label)
        {
            this.Label = label ?? throw new ArgumentNullException(nameof(label));
        }

        public ILabelPlacement Label { get; }

        public static FunnelPlotLabelSettingsContainer NoLabel => s_noLabels;

        public bool IsDataEqual(FunnelPlotLabelSettingsContainer other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            if (other is not FunnelPlotLabelSettingsContainer that) return false;

            return this.Label.IsDataEqual(that.Label);
        }
        /// <summary>
        /// The argument becomes Label; the name insideLabel has no other effect.
        /// </summary>
        public FunnelPlotLabelSettingsContainer WithLabelPlacement(ILabelPlacement insideLabel)
            => new FunnelPlotLabelSettingsContainer(insideLabel);

        private static readonly FunnelPlotLabelSettingsContainer s_noLabels
            = new FunnelPlotLabelSettingsContainer(LabelPlacementNone.Instance);

        public class Serializer : CompositeSerializer<FunnelPlotLabelSettingsContainer>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                this.RegisterMigration<ILabelPlacement>(0);
                this.RegisterMember<ILabelPlacement>(1, nameof(Label));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                const uint OLD_VALUE_ID = 0;
                const uint NEW_VALUE_ID = 1;

                // Member 1 wins when present, and member 0 is then ignored.
                if (message.IsExplicitlySet(NEW_VALUE_ID)) return;
                if (message.IsExplicitlySet(OLD_VALUE_ID))
                {
                    var oldValue = message.GetMemberValue<ILabelPlacement>(OLD_VALUE_ID);
                    var newValue = LabelPlacementMigrator.MigrateOldInside(oldValue);
                    message.OverwriteValue(NEW_VALUE_ID, newValue);
                }
                else
                {
                    // When neither member is stored, the placement falls back to none, matching
                    // NoLabel.
                    message.SetMigrationDefaultValue(NEW_VALUE_ID, defaultValue: LabelPlacementNone.Instance);
                }
            }
        }
    }
}
