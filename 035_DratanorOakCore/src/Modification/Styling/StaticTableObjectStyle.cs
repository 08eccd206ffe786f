/*
 * Holds a table object's static styling as an immutable set of eleven customization stacks plus
 * border and graphics customizations, and carries the serializer that reads it. Every change goes
 * through a With method, which builds a new instance through the private constructor and passes
 * every other member through unchanged, so an existing instance is never altered. Create and Empty
 * give the all-empty starting point. The nested Serializer binds stored ids to properties, and its
 * Migrate converts older raw-value stacks into the newer value-wrapper stacks. Equals and
 * GetHashCode cover all thirteen members, so two separately built styles with equal parts compare
 * equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using FontStyle = Dratanor.Library.Serializable.Typography.FontStyle;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Implements IStaticTableObjectStyle. The font With methods are declared to return
/// ITextStaticStyle, but each still returns a full StaticTableObjectStyle, so a caller can cast the
/// result back without losing any table settings.
/// </summary>
public sealed class StaticTableObjectStyle : IStaticTableObjectStyle
{
    /// <summary>
    /// Private, so code outside the class gets instances through Create, Empty, the With methods or
    /// the Serializer. Parameter order differs from property order, which is why every caller uses
    /// named arguments.
    /// </summary>
    private StaticTableObjectStyle(
        StaticCustomizationStack<IColorPointer> background,
        StaticCustomizationStack<IFontSizeValue> fontSize,
        StaticCustomizationStack<IFontWeightValue> fontWeight,
        StaticCustomizationStack<IFontStyleValue> fontStyle,
        StaticCustomizationStack<IFontUnderlineValue> fontUnderline,
        StaticCustomizationStack<IFontColorValue> fontColor,
        StaticCustomizationStack<HorizontalAlignment> horizontalAlignment,
        StaticCustomizationStack<IParagraphSpacingValue> paragraphSpacing,
        TableBorderCustomization border,
        TableGraphicsCustomization graphics,
        StaticCustomizationStack<IColorPointer> secondaryBackground,
        StaticCustomizationStack<IColorPointer> graphicsBorderColor,
        StaticCustomizationStack<double> graphicsBorderThickness)
    {
        Background = background ?? throw new ArgumentNullException(nameof(background));
        FontSize = fontSize ?? throw new ArgumentNullException(nameof(fontSize));
        FontWeight = fontWeight ?? throw new ArgumentNullException(nameof(fontWeight));
        FontStyle = fontStyle ?? throw new ArgumentNullException(nameof(fontStyle));
        FontUnderline = fontUnderline ?? throw new ArgumentNullException(nameof(fontUnderline));
        FontColor = fontColor ?? throw new ArgumentNullException(nameof(fontColor));
        HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
        ParagraphSpacing = paragraphSpacing;
        Border = border;
        Graphics = graphics;
        SecondaryBackground = secondaryBackground ?? throw new ArgumentNullException(nameof(secondaryBackground));
        GraphicsBorderColor = graphicsBorderColor ?? throw new ArgumentNullException(nameof(graphicsBorderColor));
        GraphicsBorderThickness = graphicsBorderThickness ?? throw new ArgumentNullException(nameof(graphicsBorderThickness));
    }

    public StaticCustomizationStack<IColorPointer> Background { get; }
    public TableBorderCustomization Border { get; }
    public StaticCustomizationStack<IFontColorValue> FontColor { get; }
    public StaticCustomizationStack<IColorPointer> GraphicsBorderColor { get; }
    public StaticCustomizationStack<double> GraphicsBorderThickness { get; }
    public TableGraphicsCustomization Graphics { get; }
    public StaticCustomizationStack<IFontSizeValue> FontSize { get; }
    public StaticCustomizationStack<IFontStyleValue> FontStyle { get; }
    public StaticCustomizationStack<IFontUnderlineValue> FontUnderline { get; }
    public StaticCustomizationStack<IFontWeightValue> FontWeight { get; }
    public StaticCustomizationStack<HorizontalAlignment> HorizontalAlignment { get; }
    public StaticCustomizationStack<IParagraphSpacingValue> ParagraphSpacing { get; }
    public StaticCustomizationStack<IColorPointer> SecondaryBackground { get; }
    /// <summary>
    /// Computed on each access, so every read allocates a fresh instance. Because Equals compares
    /// by value, two reads still compare equal even though they are different references.
    /// </summary>
    public static StaticTableObjectStyle Empty => Create();

    /// <summary>
    /// Each slot gets its type's shared Empty value. This is the baseline that With calls then
    /// change one member at a time.
    /// </summary>
    public static StaticTableObjectStyle Create()
    {
        return new StaticTableObjectStyle(
            background: StaticCustomizationStack<IColorPointer>.Empty,
            fontSize: StaticCustomizationStack<IFontSizeValue>.Empty,
            fontWeight: StaticCustomizationStack<IFontWeightValue>.Empty,
            fontStyle: StaticCustomizationStack<IFontStyleValue>.Empty,
            fontUnderline: StaticCustomizationStack<IFontUnderlineValue>.Empty,
            fontColor: StaticCustomizationStack<IFontColorValue>.Empty,
            horizontalAlignment: StaticCustomizationStack<HorizontalAlignment>.Empty,
            paragraphSpacing: StaticCustomizationStack<IParagraphSpacingValue>.Empty,
            border: TableBorderCustomization.Empty,
            graphics: TableGraphicsCustomization.Empty,
            secondaryBackground: StaticCustomizationStack<IColorPointer>.Empty,
            graphicsBorderColor: StaticCustomizationStack<IColorPointer>.Empty,
            graphicsBorderThickness: StaticCustomizationStack<double>.Empty);
    }

    /// <summary>
    /// Maps stored numbered ids to properties. Ids 0–5 and 7 have no property name and serve only
    /// as sources for Migrate. Ids 6, 8–14 and 16–20 bind to current properties, and 15 is marked
    /// obsolete. Stored data refers to these ids, so an id has to keep its meaning once data has
    /// been written with it.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StaticTableObjectStyle>
    {
        protected override void Configure()
        {
            // Deserialized instances do not pass through the private constructor's null checks.
            // The defaults set in Migrate are what give members a value when the stored data lacks
            // their id.
            SkipConstructor = true;
            RegisterMigration<StaticCustomizationStack<FontWeight>>(0); // FontWeight -> FontWeightValue
            RegisterMigration<StaticCustomizationStack<double>>(1); // FontSize -> FontSizeValue
            RegisterMigration<StaticCustomizationStack<FontStyle>>(2); // FontStyle -> FontStyleValue
            RegisterMigration<StaticCustomizationStack<bool>>(3); // FontUnderline -> FontUnderlineValue
            RegisterMigration<StaticCustomizationStack<Color>>(4); // FontColor -> FontColorValue
            // Id 5 is a Color stack without a note; Migrate converts it into Background at id 8.
            RegisterMigration<StaticCustomizationStack<Color>>(5);
            RegisterMember<StaticCustomizationStack<HorizontalAlignment>>(6, nameof(HorizontalAlignment));

            // Id 7 is an intermediate slot that is never bound to a property. Migrate first fills
            // it from the Color stack at id 4, then reads it to build FontColor at id 12.
            RegisterMigration<StaticCustomizationStack<IColorPointer>>(7);
            RegisterMember<StaticCustomizationStack<IColorPointer>>(8, nameof(Background));
            RegisterMember<StaticCustomizationStack<IFontWeightValue>>(9, nameof(FontWeight));
            RegisterMember<StaticCustomizationStack<IFontSizeValue>>(10, nameof(FontSize));
            RegisterMember<StaticCustomizationStack<IFontStyleValue>>(11, nameof(FontStyle));
            RegisterMember<StaticCustomizationStack<IFontColorValue>>(12, nameof(FontColor));
            RegisterMember<StaticCustomizationStack<IFontUnderlineValue>>(13, nameof(FontUnderline));
            RegisterMember<StaticCustomizationStack<IParagraphSpacingValue>>(14, nameof(ParagraphSpacing));
            // Id 15 carries no member, and Migrate gives it no default.
            RegisterObsolete(15);
            RegisterMember<TableBorderCustomization>(16, nameof(Border));
            RegisterMember<TableGraphicsCustomization>(17, nameof(Graphics));
            RegisterMember<StaticCustomizationStack<IColorPointer>>(18, nameof(SecondaryBackground));
            RegisterMember<StaticCustomizationStack<IColorPointer>>(19, nameof(GraphicsBorderColor));
            RegisterMember<StaticCustomizationStack<double>>(20, nameof(GraphicsBorderThickness));
        }

        /// <summary>
        /// Moves values read under old ids into the current ids and supplies defaults for ids that
        /// the stored data may lack. Order matters for font color: id 7 must be written from id 4
        /// before MigrateValues reads id 7 to produce id 12.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // When the stored data has no id 6, horizontal alignment falls back to an empty stack,
            // meaning no customization.
            message.SetMigrationDefaultValue(6, StaticCustomizationStack<HorizontalAlignment>.Empty);

            // Example: a font color stack stored as Color values at id 4 becomes an IColorPointer
            // stack at id 7 here. The MigrateValues call further down then wraps each pointer in
            // ActualFontColorValue to produce id 12.
            ColorPointerMigrator.Migrate<StaticCustomizationStack<Color>, StaticCustomizationStack<IColorPointer>>(message, 4u, 7u);

            // The Color stack at id 5 goes straight to Background at id 8. No value wrapper is
            // needed, because Background still holds IColorPointer entries.
            ColorPointerMigrator.Migrate<StaticCustomizationStack<Color>, StaticCustomizationStack<IColorPointer>>(message, 5u, 8u);
            // Each MigrateValues call maps the stack at the source id into a stack at the target
            // id, using the lambda to turn a raw value into its wrapper. For example, a FontWeight
            // at id 0 becomes an ActualFontWeightValue in the stack at id 9.
            StaticStyleMigrator.MigrateValues<FontWeight, IFontWeightValue>(message, 0u, 9u, x => new ActualFontWeightValue(x));
            StaticStyleMigrator.MigrateValues<double, IFontSizeValue>(message, 1u, 10u, x => new ActualFontSizeValue(x));
            StaticStyleMigrator.MigrateValues<FontStyle, IFontStyleValue>(message, 2u, 11u, x => new ActualFontStyleValue(x));
            // Reads id 7, not id 4, so it depends on the ColorPointerMigrator call above having
            // run first.
            StaticStyleMigrator.MigrateValues<IColorPointer, IFontColorValue>(message, 7u, 12u, x => new ActualFontColorValue(x));
            StaticStyleMigrator.MigrateValues<bool, IFontUnderlineValue>(message, 3u, 13u, x => new ActualFontUnderlineValue(x));

            // Data lacking these ids deserializes with empty stacks or customizations, so
            // paragraph spacing, borders, graphics, secondary background, graphics border color
            // and graphics border thickness all start uncustomized.
            message.SetMigrationDefaultValue(14, StaticCustomizationStack<IParagraphSpacingValue>.Empty);
            message.SetMigrationDefaultValue(16, TableBorderCustomization.Empty);
            message.SetMigrationDefaultValue(17, TableGraphicsCustomization.Empty);
            message.SetMigrationDefaultValue(18, StaticCustomizationStack<IColorPointer>.Empty);
            message.SetMigrationDefaultValue(19, StaticCustomizationStack<IColorPointer>.Empty);
            message.SetMigrationDefaultValue(20, StaticCustomizationStack<double>.Empty);
        }
    }

    /// <summary>
    /// Value equality over all thirteen members using each type's default comparer. A null argument
    /// or an object of another type, including another IStaticTableObjectStyle implementation,
    /// gives false.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is StaticTableObjectStyle style &&
               EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(Background, style.Background) &&
               EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.Equals(FontSize, style.FontSize) &&
               EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.Equals(FontWeight, style.FontWeight) &&
               EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.Equals(FontStyle, style.FontStyle) &&
               EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.Equals(FontUnderline, style.FontUnderline) &&
               EqualityComparer<StaticCustomizationStack<HorizontalAlignment>>.Default.Equals(HorizontalAlignment, style.HorizontalAlignment) &&
               EqualityComparer<StaticCustomizationStack<IParagraphSpacingValue>>.Default.Equals(ParagraphSpacing, style.ParagraphSpacing) &&
               EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.Equals(FontColor, style.FontColor) &&
               EqualityComparer<TableBorderCustomization>.Default.Equals(Border, style.Border) &&
               EqualityComparer<TableGraphicsCustomization>.Default.Equals(Graphics, style.Graphics) &&
               EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(SecondaryBackground, style.SecondaryBackground) &&
               EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(GraphicsBorderColor, style.GraphicsBorderColor) &&
               EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(GraphicsBorderThickness, style.GraphicsBorderThickness);
    }

    /// <summary>
    /// Combines the same thirteen members as Equals, so equal styles hash equally. The member order
    /// differs from Equals, which does no harm because only the set of members has to match. A
    /// member added to one method has to be added to the other as well.
    /// </summary>
    public override int GetHashCode()
    {
        // Each step multiplies the running value by the same constant and adds the next member's
        // hash, so the result depends on the member order used here.
        int hashCode = 309013253;
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(Background);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.GetHashCode(FontSize);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.GetHashCode(FontWeight);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.GetHashCode(FontStyle);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.GetHashCode(FontUnderline);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.GetHashCode(FontColor);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IParagraphSpacingValue>>.Default.GetHashCode(ParagraphSpacing);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<HorizontalAlignment>>.Default.GetHashCode(HorizontalAlignment);
        hashCode = hashCode * -1521134295 + EqualityComparer<TableBorderCustomization>.Default.GetHashCode(Border);
        hashCode = hashCode * -1521134295 + EqualityComparer<TableGraphicsCustomization>.Default.GetHashCode(Graphics);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(SecondaryBackground);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(GraphicsBorderColor);
        hashCode = hashCode * -1521134295 + EqualityComparer<StaticCustomizationStack<double>>.Default.GetHashCode(GraphicsBorderThickness);
        return hashCode;
    }

    /// <summary>
    /// The reference check skips the thirteen comparisons when both sides are the same instance.
    /// Otherwise it falls back to value Equals, which returns false for null.
    /// </summary>
    public bool IsDataEqual(IStaticTableObjectStyle? other)
    {
        return ReferenceEquals(this, other) || Equals(other);
    }

    /// <summary>
    /// Every With method has this shape: one member is replaced by update, all the others pass
    /// through unchanged from this instance, and the constructor's null checks apply to the new
    /// object.
    /// </summary>
    public IStaticTableObjectStyle WithBackground(StaticCustomizationStack<IColorPointer> update)
    {
        return new StaticTableObjectStyle(
            background: update,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public IStaticTableObjectStyle WithBorder(TableBorderCustomization update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: update,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public IStaticTableObjectStyle WithGraphicsBorderColor(StaticCustomizationStack<IColorPointer> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: update,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public IStaticTableObjectStyle WithGraphicsBorderThickness(StaticCustomizationStack<double> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: update);
    }

    /// <summary>
    /// Same copy pattern as the other With methods, but the declared return type is
    /// ITextStaticStyle. The runtime object is still a StaticTableObjectStyle with all its table
    /// members kept.
    /// </summary>
    public ITextStaticStyle WithFontColor(StaticCustomizationStack<IFontColorValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: update,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public ITextStaticStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: update,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public ITextStaticStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: update,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public ITextStaticStyle WithFontUnderline(StaticCustomizationStack<IFontUnderlineValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: update,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public ITextStaticStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: update,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    /// <summary>
    /// GraphicsBorderColor and GraphicsBorderThickness are separate stacks, not part of Graphics.
    /// Replacing Graphics here leaves them as they are; they change only through their own With
    /// methods.
    /// </summary>
    public IStaticTableObjectStyle WithGraphics(TableGraphicsCustomization update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: update,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public IStaticTableObjectStyle WithSecondaryBackground(StaticCustomizationStack<IColorPointer> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: update,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    public IStaticTableObjectStyle WithHorizontalAlignment(StaticCustomizationStack<HorizontalAlignment> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: update,
            paragraphSpacing: ParagraphSpacing,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }

    /// <summary>
    /// Adding a member means a new constructor argument in every With method and in Create, which
    /// the compiler enforces. It also needs a new serializer id with a migration default and
    /// entries in Equals and GetHashCode, which nothing enforces.
    /// </summary>
    public IStaticTableObjectStyle WithParagraphSpacing(StaticCustomizationStack<IParagraphSpacingValue> update)
    {
        return new StaticTableObjectStyle(
            background: Background,
            fontSize: FontSize,
            fontWeight: FontWeight,
            fontStyle: FontStyle,
            fontUnderline: FontUnderline,
            fontColor: FontColor,
            horizontalAlignment: HorizontalAlignment,
            paragraphSpacing: update,
            border: Border,
            graphics: Graphics,
            secondaryBackground: SecondaryBackground,
            graphicsBorderColor: GraphicsBorderColor,
            graphicsBorderThickness: GraphicsBorderThickness);
    }
}
