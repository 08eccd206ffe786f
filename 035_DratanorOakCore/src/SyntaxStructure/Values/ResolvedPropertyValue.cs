/*
 * Immutable result of resolving a property: the property value that produced it, the resolved
 * value and that value's origin. The static helpers set the origin to Default, Modifier or
 * StaticFormatting, so callers pass only the source and the value. Record equality compares all
 * three parts.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed record ResolvedPropertyValue<TValue>(ISyntaxPropertyValueBase<TValue> PropertyValue, TValue Value, PropertyOrigin Origin);

public static class ResolvedPropertyValue
{
    public static ResolvedPropertyValue<TValue> Default<TValue>(ISyntaxPropertyValueBase<TValue> propertyValue, TValue value) => new ResolvedPropertyValue<TValue>(propertyValue, value, PropertyOrigin.Default);
    public static ResolvedPropertyValue<TValue> Modifier<TValue>(ISyntaxPropertyValueBase<TValue> propertyValue, TValue value) => new ResolvedPropertyValue<TValue>(propertyValue, value, PropertyOrigin.Modifier);
    public static ResolvedPropertyValue<TValue> StaticFormatting<TValue>(ISyntaxPropertyValueBase<TValue> propertyValue, TValue value) => new ResolvedPropertyValue<TValue>(propertyValue, value, PropertyOrigin.StaticFormatting);
}
