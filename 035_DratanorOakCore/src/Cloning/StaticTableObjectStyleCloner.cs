/*
 * Produces a copy of a static table object style whose customization targets are remapped through
 * a supplied key map, so the copy points at cloned objects instead of the originals. Each styled
 * property holds a stack of customizations; the private stack helper rebuilds that stack with
 * every target passed through the injected target cloner. Graphics settings clone themselves with
 * the same map. The style generates no keys of its own, so the map must come from whichever cloner
 * owns the referenced objects.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Cloning;

public sealed class StaticTableObjectStyleCloner : IUniqueCloner<IStaticTableObjectStyle>
{
    private readonly IUniqueCloner<IStaticCustomizationTarget> _staticCustomizationTargetCloner;

    public StaticTableObjectStyleCloner(IUniqueCloner<IStaticCustomizationTarget> staticCustomizationTargetCloner)
    {
        _staticCustomizationTargetCloner = staticCustomizationTargetCloner;
    }

    /// <summary>
    /// Rebuilds the stack immutably: each customization's target is cloned with the key map, while
    /// its value is carried over unchanged.
    /// </summary>
    private StaticCustomizationStack<TValue> CloneWithKeyMap<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomizationStack<TValue> stack, KeyMap keyMap)
    {
        var customizations = stack.Customizations;

        // The foreach enumerates the original list captured before the loop. Reassigning the
        // variable inside the loop builds a new list without disturbing that enumeration.
        foreach (var customization in customizations)
        {
            var clonedTarget = customization.Target;
            clonedTarget = _staticCustomizationTargetCloner.CloneWithKeyMap(clonedTarget, keyMap);
            // Replace swaps in a customization with the cloned target and the same value, leaving
            // the original stack untouched.
            customizations = customizations.Replace(customization, new StaticCustomization<TValue>(clonedTarget, customization.Value));
        }

        return new StaticCustomizationStack<TValue>(customizations);
    }

    /// <summary>
    /// Threads the style through one With call per property. Each step reads the property from the
    /// result of the previous step, so the final style carries every remapped stack plus the cloned
    /// graphics.
    /// </summary>
    public IStaticTableObjectStyle CloneWithKeyMap(IStaticTableObjectStyle original, KeyMap keyMap)
    {
        return original!
            .Pipe(x => x.WithBackground(CloneWithKeyMap(x.Background, keyMap)))
            .Pipe(x => (IStaticTableObjectStyle)x.WithFontSize(CloneWithKeyMap(x.FontSize, keyMap)))
            .Pipe(x => (IStaticTableObjectStyle)x.WithFontStyle(CloneWithKeyMap(x.FontStyle, keyMap)))
            .Pipe(x => (IStaticTableObjectStyle)x.WithFontUnderline(CloneWithKeyMap(x.FontUnderline, keyMap)))
            .Pipe(x => (IStaticTableObjectStyle)x.WithFontWeight(CloneWithKeyMap(x.FontWeight, keyMap)))
            .Pipe(x => (IStaticTableObjectStyle)x.WithFontColor(CloneWithKeyMap(x.FontColor, keyMap)))
            .Pipe(x => x.WithHorizontalAlignment(CloneWithKeyMap(x.HorizontalAlignment, keyMap)))
            .Pipe(x => x.WithSecondaryBackground(CloneWithKeyMap(x.SecondaryBackground, keyMap)))
            .Pipe(x => x.WithGraphicsBorderColor(CloneWithKeyMap(x.GraphicsBorderColor, keyMap)))
            .Pipe(x => x.WithGraphicsBorderThickness(CloneWithKeyMap(x.GraphicsBorderThickness, keyMap)))
            .Pipe(x => x.WithGraphics(CloneGraphicsWithKeyMap(x.Graphics, keyMap)));
    }

    private static TableGraphicsCustomization CloneGraphicsWithKeyMap(TableGraphicsCustomization original, KeyMap keyMap)
    {
        return original.CloneWithKeyMap(keyMap);
    }

    /// <summary>
    /// Returns an empty map because the style holds no keys of its own; only the target references
    /// are remapped, using a map built elsewhere.
    /// </summary>
    public KeyMap GenerateKeyMap(IStaticTableObjectStyle original) => KeyMap.Empty;
}
