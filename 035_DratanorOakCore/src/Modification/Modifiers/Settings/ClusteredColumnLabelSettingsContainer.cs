/*
 * Holds the label placement for clustered column plots as an immutable value and defines how it is
 * stored. A container is built with a non-null placement and compared through the placement's own
 * data equality. WithLabelPlacement returns a new container instead of changing this one. When
 * reading data that lacks the current placement in member 1, the nested Serializer derives it from
 * the older member 0 or falls back to no labels.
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
    public sealed class ClusteredColumnLabelSettingsContainer : IDataEquatable<ClusteredColumnLabelSettingsContainer>
    {
        public ClusteredColumnLabelSettingsContainer(ILabelPlacement label)
        {
            // A null placement throws, so Label is never null on an instance built through this
            // constructor.
            this.Label = label ?? throw new ArgumentNullException(nameof(label));
        }

        public ILabelPlacement Label { get; }

        /// <summary>
        /// Returns one shared instance, so two NoLabels values compare equal at the reference check
        /// in IsDataEqual.
        /// </summary>
        public static ClusteredColumnLabelSettingsContainer NoLabels => s_noLabels;

        public bool IsDataEqual(ClusteredColumnLabelSettingsContainer other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            // A null other fails this pattern and yields false rather than throwing.
            if (other is not ClusteredColumnLabelSettingsContainer that) return false;

            return this.Label.IsDataEqual(that.Label);
        }

        public ClusteredColumnLabelSettingsContainer WithLabelPlacement(ILabelPlacement label)
            => new ClusteredColumnLabelSettingsContainer(label);

        private static readonly ClusteredColumnLabelSettingsContainer s_noLabels
            = new ClusteredColumnLabelSettingsContainer(LabelPlacementNone.Instance);

        public class Serializer : CompositeSerializer<ClusteredColumnLabelSettingsContainer>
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

                if (message.IsExplicitlySet(NEW_VALUE_ID)) return;
                if (message.IsExplicitlySet(OLD_VALUE_ID))
                {
                    var oldValue = message.GetMemberValue<ILabelPlacement>(OLD_VALUE_ID);
                    var newValue = LabelPlacementMigrator.MigrateOldInside(oldValue);
                    message.OverwriteValue(NEW_VALUE_ID, newValue);
                }
                else
                {
                    // With neither member present, the label defaults to none, the same placement
                    // NoLabels holds.
                    message.SetMigrationDefaultValue(NEW_VALUE_ID, defaultValue: LabelPlacementNone.Instance);
                }
            }
        }
    }
}
