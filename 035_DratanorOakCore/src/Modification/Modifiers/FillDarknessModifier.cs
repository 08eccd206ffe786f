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
/// Represents a modifier that adjusts the fill color by increasing or decreasing its darkness
/// using alpha blending.
/// </summary>
public sealed class FillDarknessModifier : IModifier, ISyntaxModifier
{
    //
    // Static
    //

    private static Lazy<FillDarknessModifier> s_default =
        new Lazy<FillDarknessModifier>(() => new FillDarknessModifier(ModifierCore.Create(), 0.2));

    /// <summary>
    /// Gets the default instance of the <see cref="FillDarknessModifier"/> class.
    /// </summary>
    public static FillDarknessModifier Default => s_default.Value;

    //
    // Constructors
    //

    private FillDarknessModifier(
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
    public AbstractIcons Icon => AbstractIcons.Darker;

    /// <summary>
    /// Gets modifier core.
    /// </summary>
    public ModifierCore ModifierCore { get; }

    //
    // Properties
    //

    /// <summary>
    /// Gets the strength of the darkening effect.
    /// </summary>
    public double Strength { get; }

    //
    // ISyntaxModifier
    //

    /// <summary>
    /// Applies the darkness modifier by blending black into the fill color.
    /// </summary>
    /// <param name="package">The syntax package to be modified.</param>
    /// <returns>The modified syntax package.</returns>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The selector is taken from the core as is, so the darkening reaches every node the core
        // selects, with no exclusion of connector auxiliary nodes as in the fill modifier.
        ISyntaxNodeSelector selector = ModifierCore.GetSelector();
        Key blendingModeKey = BlendingModesRepository.AlphaBlending.Id;
        // Strength maps to the alpha of a black overlay, for example 0.2 gives (byte)51, so alpha
        // blending mixes about a fifth black into the existing fill. Strength is not clamped here,
        // and the byte cast is unchecked, so values outside 0 to 1 do not give a proportional
        // alpha.
        global::Grunt.Chromatics.Color blackColor = global::Grunt.Chromatics.Color.FromArgb(
                (byte)(255 * Strength), 0, 0, 0);
        // The blended value carries only the overlay colour and the blending key, so the result
        // depends on whatever fill the node already has when the package is resolved.
        return package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
                new BlendedColorValue(
                        new PropertyValue<global::Grunt.Chromatics.Color>(
                                new TraceableValue<global::Grunt.Chromatics.Color>(
                                        blackColor,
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

        // Only another darkness modifier can be equal. A lightness modifier with the same strength
        // is a different type and compares unequal.
        if (other is not FillDarknessModifier fillLightnessModifier)
        {
            return false;
        }

        // Strength is compared with exact double equality, so values that differ only by rounding
        // count as different data.
        return ModifierCore.IsDataEqual(fillLightnessModifier.ModifierCore) &&
                Strength == fillLightnessModifier.Strength;
    }

    //
    // Methods
    //

    /// <inheritdoc />
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        // A new instance is returned even when the core is unchanged, keeping every instance
        // immutable.
        return new FillDarknessModifier(modifierCore, Strength);
    }

    /// <summary>
    /// Returns a copy of this object with the specified strength.
    /// </summary>
    /// <param name="strength">The new strength value.</param>
    /// <returns>A copy of this object with the specified strength.</returns>
    public FillDarknessModifier WithStrength(double strength)
    {
        return new FillDarknessModifier(ModifierCore, strength);
    }

    //
    // Serializer
    //

    /// <summary>
    /// Serializer class for the <see cref="FillDarknessModifier"/> object.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<FillDarknessModifier>
    {
        //
        // CompositeSerializer
        //

        /// <inheritdoc/>
        protected override void Configure()
        {
            // Deserialization bypasses the constructor, so members are written straight from the
            // stored data without any checks.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, nameof(FillDarknessModifier.ModifierCore));
            // Member indices are the stored layout. Keep existing numbers and append new members
            // with new indices so older files still load.
            RegisterMember<double>(1, nameof(FillDarknessModifier.Strength));
        }
    }
}
