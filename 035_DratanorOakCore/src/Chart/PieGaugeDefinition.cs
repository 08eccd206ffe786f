/*
 * Defines an immutable pie-style gauge look made of three modable colors and a border thickness;
 * each With method returns a changed copy. Apply writes colors whose Mode is not Inherit into the
 * syntax package as modifier-origin properties, and always writes the border thickness.
 * CreateSyntaxNode wraps a pie gauge annotation in a syntax node. The nested Serializer stores
 * members under numbered keys. On migration it turns older plain Color entries (keys 1–3) into
 * color pointer members (6–8), and it derives thickness from an older mode entry (4) when key 5 is
 * missing.
 */
namespace Dratanor.Oak.Core.Chart;

using System;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using global::Grunt.Chromatics;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

public sealed class PieGaugeDefinition : IGaugeDefinition, IEquatable<PieGaugeDefinition>
{
    private const double c_defaultBorderThickness = 1;

    public static PieGaugeDefinition Create()
    {
        // All colors are built with Inherit: dark grey fill, transparent secondary fill and black
        // border, with a thickness of 1. The Inherit colors are not written by Apply until a
        // caller replaces them with a non-Inherit value.
        return new PieGaugeDefinition(
            primaryColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(0x46, 0x46, 0x46)),
            secondaryColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Transparent)),
            borderColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Black)),
            borderThickness: c_defaultBorderThickness);
    }

    public PieGaugeDefinition(ModableValue<IColorPointer> primaryColor, ModableValue<IColorPointer> secondaryColor, ModableValue<IColorPointer> borderColor, double borderThickness)
    {
        FillColor = primaryColor;
        SecondaryFillColor = secondaryColor;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
    }

    public ModableValue<IColorPointer> BorderColor { get; }

    public double BorderThickness { get; }

    public ModableValue<IColorPointer> FillColor { get; }

    public AbstractIcons Icon => AbstractIcons.GaugePie;

    public string Name => "Pie (gauge)";

    public ModableValue<IColorPointer> SecondaryFillColor { get; }

    public SyntaxNode CreateSyntaxNode(ISyntaxNodeProducer owner, ISyntaxLocalCalculation<double> calculation, IDataPointer dataPointer, int zOrder)
    {
        return new SyntaxNode(new PieGaugeSyntaxAnnotation(owner, calculation, dataPointer, zOrder));
    }

    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector, IDataPointer dataPointer)
    {
        // The fill and secondary fill colors go to the descendants of the selected nodes, while
        // the border color and thickness go to the selected nodes themselves.
        if (FillColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue fillValue = new ColorPropertyValue(FillColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<FillProperty, Color>(fillValue, new DescendantsOfSelector(nodeSelector), new NotificationTrace(owner, "Could not resolve color", null));
        }

        if (SecondaryFillColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue secondaryFillValue = new ColorPropertyValue(SecondaryFillColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<SecondaryFillProperty, Color>(secondaryFillValue, new DescendantsOfSelector(nodeSelector), new NotificationTrace(owner, "Could not resolve color", null));
        }

        // The border thickness below is set without any mode check, so every Apply overwrites it
        // with this definition's value.
        if (BorderColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue borderColorValue = new ColorPropertyValue(BorderColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<BorderColorProperty, Color>(borderColorValue, nodeSelector, new NotificationTrace(owner, "Could not resolve color", null));
        }

        package = package.SetProperty<BorderThicknessProperty, double>(BorderThickness, nodeSelector, PropertyOrigin.Modifier);

        return package;
    }

    public bool Equals(PieGaugeDefinition? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Colors are compared by their data rather than by reference, and the thickness must be
        // exactly equal as a double.
        return other is not null
               && FillColor.IsDataEqual(other.FillColor)
               && SecondaryFillColor.IsDataEqual(other.SecondaryFillColor)
               && BorderColor.IsDataEqual(other.BorderColor)
               && BorderThickness == other.BorderThickness;
    }
    public override bool Equals(object? obj) => obj is PieGaugeDefinition x && Equals(x);
    /// <summary>
    /// Every instance returns the same hash, so hash-based collections rely on Equals to tell
    /// definitions apart.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(1);
    public bool IsDataEqual(IGaugeDefinition? other) => other is PieGaugeDefinition x && Equals(x);

    /// <summary>
    /// The original is never changed; the three fields not being replaced carry over unchanged to
    /// the new instance.
    /// </summary>
    public IGaugeDefinition WithBorderColor(ModableValue<IColorPointer> borderColor)
    {
        return new PieGaugeDefinition(FillColor, SecondaryFillColor, borderColor, BorderThickness);
    }

    public IGaugeDefinition WithBorderThickness(double borderThickness)
    {
        return new PieGaugeDefinition(FillColor, SecondaryFillColor, BorderColor, borderThickness);
    }

    public IGaugeDefinition WithFillColor(ModableValue<IColorPointer> fillColor)
    {
        return new PieGaugeDefinition(fillColor, SecondaryFillColor, BorderColor, BorderThickness);
    }

    public IGaugeDefinition WithSecondaryFillColor(ModableValue<IColorPointer> secondaryFillColor)
    {
        return new PieGaugeDefinition(FillColor, secondaryFillColor, BorderColor, BorderThickness);
    }

    public sealed class Serializer : CompositeSerializer<PieGaugeDefinition>
    {
        protected override void Configure()
        {
            // Keys 0–4 are registered only as migrations and are read during conversion, while
            // keys 5–8 are the current members, bound by their property names.
            SkipConstructor = true;
            RegisterMigration<bool>(0u);
            RegisterMigration<ModableValue<Color>>(1u);
            RegisterMigration<ModableValue<Color>>(2u);
            RegisterMigration<ModableValue<Color>>(3u);
            RegisterMigration<BorderThicknessMode>(4u);
            RegisterMember<double>(5u, "BorderThickness");
            RegisterMember<ModableValue<IColorPointer>>(6u, "FillColor");
            RegisterMember<ModableValue<IColorPointer>>(7u, "SecondaryFillColor");
            RegisterMember<ModableValue<IColorPointer>>(8u, "BorderColor");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // These legacy defaults match the colors in Create, so data with missing old color
            // entries migrates to the same look as a new gauge.
            message.SetMigrationDefaultValue(1u, ModableValue<Color>.Inherit(Color.FromRgb(0x46, 0x46, 0x46)));
            message.SetMigrationDefaultValue(2u, ModableValue<Color>.Inherit(Colors.Transparent));
            message.SetMigrationDefaultValue(3u, ModableValue<Color>.Inherit(Colors.Black));

            // An explicit thickness at key 5 is kept. Otherwise it becomes 1, or the numeric value
            // of the old mode at key 4 when that mode was explicitly saved.
            if (!message.IsExplicitlySet(5u))
            {
                double v = 1d;
                if (message.IsExplicitlySet(4u))
                    v = message.GetMemberValue<BorderThicknessMode>(4u).GetMigratedNumeric();

                message.OverwriteValue(5u, v);
            }

            // This maps each legacy color to its pointer member (1→6, 2→7, 3→8). It runs after the
            // defaults above have been set for keys 1–3.
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 1u, 6u);
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 2u, 7u);
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 3u, 8u);
        }
    }
}
