/*
 * Wraps a single ILabelPlacement for clustered bar labels. It offers a shared NoLabels instance,
 * passes equality checks on to the placement, and has a serializer that converts an older
 * placement member into the current one.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings
{
    public sealed class ClusteredBarLabelSettingsContainer : IDataEquatable<ClusteredBarLabelSettingsContainer>
    {
        public ClusteredBarLabelSettingsContainer(ILabelPlacement label)
        {
            Label = label ?? throw new ArgumentNullException(nameof(label));
        }

        public ILabelPlacement Label { get; }

        /// <summary>
        /// Created once, and NoLabels returns this same reference to every caller.
        /// </summary>
        private static readonly ClusteredBarLabelSettingsContainer s_noLabels =
            new ClusteredBarLabelSettingsContainer(LabelPlacementNone.Instance);

        public static ClusteredBarLabelSettingsContainer NoLabels => s_noLabels;

        public bool IsDataEqual(ClusteredBarLabelSettingsContainer? other)
        {
            if (ReferenceEquals(this, other)) return true;

            if (other is not ClusteredBarLabelSettingsContainer o) return false;

            return Label.IsDataEqual(o.Label);
        }

        /// <summary>
        /// Ignores the current label and builds a new container, so a null label throws just as it
        /// does in the constructor.
        /// </summary>
        public ClusteredBarLabelSettingsContainer WithLabelPlacement(ILabelPlacement label)
        {
            return new ClusteredBarLabelSettingsContainer(label);
        }

        public class Serializer : CompositeSerializer<ClusteredBarLabelSettingsContainer>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMigration<ILabelPlacement>(0);
                RegisterMember<ILabelPlacement>(1, nameof(Label));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // migrate to label placement
                uint oldLabelBackgroundIndex = 0;
                // Member 0 is the retired placement slot and member 1 holds the current Label.
                uint labelPlacementIndex = 1;

                // Existing member 1 data is left untouched. Otherwise an explicit old value is
                // converted by MigrateOldInside. With neither present, the label falls back to
                // LabelPlacementNone, the same placement NoLabels holds.
                if (!message.IsExplicitlySet(labelPlacementIndex))
                {
                    if (message.IsExplicitlySet(oldLabelBackgroundIndex))
                    {
                        var label = LabelPlacementMigrator.MigrateOldInside(message.GetMemberValue<ILabelPlacement>(oldLabelBackgroundIndex));

                        message.OverwriteValue(labelPlacementIndex, label);
                    }
                    else
                    {
                        message.SetMigrationDefaultValue(labelPlacementIndex, LabelPlacementNone.Instance);
                    }
                }
            }
        }
    }
}
