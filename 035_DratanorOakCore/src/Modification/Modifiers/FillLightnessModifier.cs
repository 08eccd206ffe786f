using System;

using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Represents a modifier that adjusts the fill color by increasing or decreasing its lightness
/// using alpha blending.
/// </summary>
public sealed class FillLightnessModifier : IModifier, ISyntaxModifier
{
    //
    // Static
    //

    private static Lazy<FillLightnessModifier> s_default =
        new Lazy<FillLightnessModifier>(() => new FillLightnessModifier(ModifierCore.Create(), 0.2));

    /// <summary>
    /// Gets the default instance of the <see cref="FillLightnessModifier"/> class.
    /// </summary>
    public static FillLightnessModifier Default => s_default.Value;

    //
    // Constructors
    //

    private FillLightnessModifier(
            ModifierCore modifierCore,
            double strength)
    {
        ModifierCore = modifierCore;
        Strength = strength;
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
    public AbstractIcons Icon => AbstractIcons.Lighter;

    /// <summary>
    /// Gets modifier core.
    /// </summary>
    public ModifierCore ModifierCore { get; }

    //
    // Properties
    //

    /// <summary>
    /// Gets the strength of the lightening effect.
    /// </summary>
    public double Strength { get; }

    //
    // ISyntaxModifier
    //

    /// <summary>
    /// Applies the lightness modifier by blending white into the fill color.
    /// </summary>
    /// <param name="package">The syntax package to be modified.</param>
    /// <returns>The modified syntax package.</returns>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The selector is used unchanged, so lightening applies to every node the core selects.
        ISyntaxNodeSelector selector = ModifierCore.GetSelector();
        Key blendingModeKey = BlendingModesRepository.AlphaBlending.Id;
        // Strength becomes the alpha of a white overlay, for example 0.2 gives (byte)51, about a
        // fifth white blended over the current fill. The value is not clamped before the unchecked
        // byte cast.
        global::Grunt.Chromatics.Color whiteColor = global::Grunt.Chromatics.Color.FromArgb(
                (byte)(255 * Strength), 255, 255, 255);
        // Only the overlay and the blending key are stored, so the visible result depends on the
        // fill already present when the package is resolved.
        return package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
                new BlendedColorValue(
                        new PropertyValue<global::Grunt.Chromatics.Color>(
                                new TraceableValue<global::Grunt.Chromatics.Color>(
                                        whiteColor,
                                        PropertyOrigin.Modifier)),
                        blendingModeKey),
                selector);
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

        // Only another lightness modifier can match. A darkness modifier with equal strength
        // compares unequal.
        if (other is not FillLightnessModifier fillLightnessModifier)
        {
            return false;
        }

        // Exact double comparison means strengths that differ only by rounding are not data-equal.
        return ModifierCore.IsDataEqual(fillLightnessModifier.ModifierCore) &&
                Strength == fillLightnessModifier.Strength;
    }

    //
    // Methods
    //

    /// <inheritdoc />
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new FillLightnessModifier(modifierCore, Strength);
    }

    /// <summary>
    /// Returns a copy of this object with the specified strength.
    /// </summary>
    /// <param name="strength">The new strength value.</param>
    /// <returns>A copy of this object with the specified strength.</returns>
    public FillLightnessModifier WithStrength(double strength)
    {
        return new FillLightnessModifier(ModifierCore, strength);
    }

    //
    // Serializer
    //

    /// <summary>
    /// Serializer class for the <see cref="FillLightnessModifier"/> object.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<FillLightnessModifier>
    {
        //
        // CompositeSerializer
        //

        /// <inheritdoc/>
        protected override void Configure()
        {
            // Loading skips the constructor, so stored values are assigned without checks.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, nameof(FillLightnessModifier.ModifierCore));
            // Indices define the saved format. Do not renumber them; add new members at new
            // indices.
            RegisterMember<double>(1, nameof(FillLightnessModifier.Strength));
        }
    }
}
