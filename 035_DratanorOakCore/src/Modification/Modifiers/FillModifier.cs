using System;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Represents a modifier that adjusts the fill color.
/// </summary>
public sealed class FillModifier : IModifier, ISyntaxModifier
{
    //
    // Static
    //

    private static Lazy<FillModifier> s_default =
        new Lazy<FillModifier>(() => new FillModifier(
                ModifierCore.Create(),
                ColorPointer.FromArgb(255, 217, 217, 217),
                BlendingModesRepository.DefaultKey));

    /// <summary>
    /// Gets the default instance of the <see cref="FillModifier"/> class.
    /// </summary>
    public static FillModifier Default => s_default.Value;

    //
    // Constructors
    //

    private FillModifier(
            ModifierCore modifierCore,
            IColorPointer color,
            Key blendingModeKey)
    {
        // Unlike the lightness and darkness modifiers, all three members are required non-null
        // here, which Apply and IsDataEqual rely on when they dereference Color and the key.
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Color = color ?? throw new ArgumentNullException(nameof(color));
        BlendingModeKey = blendingModeKey ?? throw new ArgumentNullException(nameof(blendingModeKey));
    }

    //
    // IModifier
    //

    /// <summary>
    /// Gets the available filter domains for this modifier.
    /// </summary>
    public FilterDomain AvailableDomains =>
        FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas;

    /// <summary>
    /// Gets icon.
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.Fill;

    /// <summary>
    /// Gets modifier core.
    /// </summary>
    public ModifierCore ModifierCore { get; }

    //
    // Properties
    //

    /// <summary>
    /// Gets the blending mode key for this fill modifier.
    /// </summary>
    public Key BlendingModeKey { get; }

    /// <summary>
    /// Gets the color.
    /// </summary>
    public IColorPointer Color { get; }

    //
    // ISyntaxModifier
    //

    /// <summary>
    /// Applies the fill color modifier.
    /// </summary>
    /// <param name="package">The syntax package to be modified.</param>
    /// <returns>The modified syntax package.</returns>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        ModifierContextOwner ctxOwner = new ModifierContextOwner(ModifierCore.Key);
        // The colour goes in as a pointer rather than a resolved colour, so it is looked up when
        // the property is evaluated, and it can fail then.
        ISyntaxPropertyValidationValue<global::Grunt.Chromatics.Color> value = new ValidatedBlendedColorValue(
                new ColorPropertyValue(Color, PropertyOrigin.Modifier),
                BlendingModeKey);
        // This trace is passed with the property so that a colour pointer that cannot be resolved
        // is reported against this modifier's context.
        NotificationTrace notification = new NotificationTrace(
                ctxOwner,
                "Failed to get the color referenced",
                null);
        // Nodes carrying a connector auxiliary annotation are excluded, so the fill reaches only
        // the core's selection minus those helper nodes.
        ISyntaxNodeSelector selector = new AllSelector(
                ModifierCore.GetSelector(),
                new NotSelector(
                        new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>()));
        return package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(value, selector, notification);
    }

    //
    // IDataEquatable
    //

    /// <summary>
    /// Checks if the given object is equal to this object based on its data.
    /// </summary>
    /// <param name="other">The object to compare with.</param>
    /// <returns>True if the objects are equal, otherwise false.</returns>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not FillModifier fillModifier)
        {
            return false;
        }

        // The blending key is compared with ==, which is reference equality unless Key overloads
        // the operator.
        return ModifierCore.IsDataEqual(fillModifier.ModifierCore) &&
                Color.Equals(fillModifier.Color) &&
                BlendingModeKey == fillModifier.BlendingModeKey;
    }

    //
    // Methods
    //

    /// <inheritdoc />
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new FillModifier(modifierCore, Color, BlendingModeKey);
    }

    /// <summary>
    /// Returns a copy of this fill modifier with the specified blending mode key.
    /// </summary>
    /// <param name="blendingModeKey">The blending mode key.</param>
    /// <returns>A copy of this fill modifier with the specified blending mode key.</returns>
    public FillModifier WithBlendingMode(Key blendingModeKey)
    {
        return new FillModifier(ModifierCore, Color, blendingModeKey);
    }

    /// <summary>
    /// Returns a copy of this fill modifier with the specified color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>A copy of this fill modifier with the specified color.</returns>
    public FillModifier WithColor(IColorPointer color)
    {
        // An equal colour returns the same instance, so callers can detect a no-op by reference.
        // The other With methods always allocate.
        if (Color.Equals(color))
        {
            return this;
        }

        return new FillModifier(ModifierCore, color, BlendingModeKey);
    }

    //
    // Serializer
    //

    /// <summary>
    /// Serializer class for the <see cref="FillModifier"/> object.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<FillModifier>
    {
        //
        // CompositeSerializer
        //

        /// <inheritdoc/>
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(
                    0,
                    nameof(FillModifier.ModifierCore));
            // Index 1 once held a plain colour. It is kept only as a migration slot so older files
            // can still be read.
            RegisterMigration<global::Grunt.Chromatics.Color>(1);
            RegisterMember<Key>(
                    2,
                    nameof(FillModifier.BlendingModeKey));
            // The colour pointer takes the new index 3 rather than reusing 1, so old and new data
            // never share a slot.
            RegisterMember<IColorPointer>(
                    3,
                    nameof(FillModifier.Color));
        }

        /// <inheritdoc/>
        protected override void Migrate(IMigrationMessage message)
        {
            // This moves an old colour at index 1 into the pointer member at index 3 when loading
            // older files.
            ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, IColorPointer>(message, 1, 3);
        }
    }
}
