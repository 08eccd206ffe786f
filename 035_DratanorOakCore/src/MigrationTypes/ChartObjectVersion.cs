/*
 * Records eight chart behaviour flags as an immutable record with an all-false Empty value. Its
 * nested serializer registers each flag under a fixed index from 0 to 7. Its Migrate override
 * supplies false for indices 1 through 7, so these defaults match Empty for every flag but
 * RenderSvg, which gets no migration default.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

public sealed record ChartObjectVersion(
    bool RenderSvg,
    bool ValueAxisNumberFormatFromData,
    bool CategoryNetPercentageCalculation,
    bool MekkoWidthFromSum,
    bool SmartLevelAuxiliaryPlacement,
    bool ArrangeMapBasedCagrPosition,
    bool PeakValueBasedAuxiliaryOrdering,
    bool LocalizedWeeks)
{
    /// <summary>
    /// Builds a new instance on every access. All eight flags are false, the same values Migrate
    /// supplies for indices 1 to 7.
    /// </summary>
    public static ChartObjectVersion Empty => new(
        RenderSvg: false,
        ValueAxisNumberFormatFromData: false,
        CategoryNetPercentageCalculation: false,
        MekkoWidthFromSum: false,
        SmartLevelAuxiliaryPlacement: false,
        ArrangeMapBasedCagrPosition: false,
        PeakValueBasedAuxiliaryOrdering: false,
        LocalizedWeeks: false);

    public sealed class Serializer : CompositeSerializer<ChartObjectVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // BEGIN GENERATED REGION
            RegisterMember<bool>(0, nameof(RenderSvg));
            RegisterMember<bool>(1, nameof(ValueAxisNumberFormatFromData));
            RegisterMember<bool>(2, nameof(CategoryNetPercentageCalculation));
            RegisterMember<bool>(3, nameof(MekkoWidthFromSum));
            RegisterMember<bool>(4, nameof(SmartLevelAuxiliaryPlacement));
            RegisterMember<bool>(5, nameof(ArrangeMapBasedCagrPosition));
            RegisterMember<bool>(6, nameof(PeakValueBasedAuxiliaryOrdering));
            // Migrate refers to members only by these indices, with the names given in comments,
            // so renumbering a registration would attach its default to a different flag.
            RegisterMember<bool>(7, nameof(LocalizedWeeks));
            // END GENERATED REGION
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Index 0 (RenderSvg) is absent, so only the seven later flags receive a default of
            // false here.
            message.SetMigrationDefaultValue(1, /* ValueAxisNumberFormatFromData */ false);
            message.SetMigrationDefaultValue(2, /* CategoryNetPercentageCalculation */ false);
            message.SetMigrationDefaultValue(3, /* MekkoWidthFromSum */ false);
            message.SetMigrationDefaultValue(4, /* SmartLevelAuxiliaryPlacement */ false);
            message.SetMigrationDefaultValue(5, /* ArrangeMapBasedCagrPosition */ false);
            message.SetMigrationDefaultValue(6, /* PeakValueBasedAuxiliaryOrdering */ false);
            message.SetMigrationDefaultValue(7, /* LocalizedWeeks */ false);
        }
    }
}
