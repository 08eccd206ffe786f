/*
 * Typed shortcuts over ISyntaxPropertyCollection that choose the origin threshold or the origin
 * for the caller. The reading helpers all end in the collection's four-argument ResolveContainer,
 * using Everything by default and StaticFormatting for static reads. The writing helpers wrap a
 * plain value in a traceable PropertyValue before handing it to the collection's own SetProperty.
 * Null collections are rejected before any call is made.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxPropertyCollectionExtensions {
    public static bool IsValueModified<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue> {
        if (collection == null) {
            throw new ArgumentNullException(nameof(collection));
        }

        var property = collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations);
        // Enum order decides: any origin ordered at or above Modifier counts as modified.
        return property.Origin >= PropertyOrigin.Modifier;
    }

    public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue> {
        if (collection == null) {
            throw new ArgumentNullException(nameof(collection));
        }
        // The threshold is Everything, matching the chained resolver shortcut.
        return collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations, PropertyOrigin.Everything);
    }

    public static TValue ResolveStaticValue<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue> {
        if (collection == null) {
            throw new ArgumentNullException(nameof(collection));
        }

        // Passes StaticFormatting as the threshold instead of Everything, then keeps only the
        // value.
        return collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations, PropertyOrigin.StaticFormatting).Value;
    }

    public static TValue ResolveValue<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue> {
        if (collection == null) {
            // Here a null collection raises NullReferenceException with the parameter name as its
            // message, unlike the ArgumentNullException of the other helpers.
            throw new NullReferenceException($"{nameof(collection)}");
        }

        // Goes through ResolveContainer above, which checks null again and supplies Everything.
        return collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations).Value;
    }

    public static ISyntaxPropertyCollection SetProperty<TProperty, TValue>(this ISyntaxPropertyCollection properties, TValue value, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue> {
        // A value set without an origin is tagged Default.
        return SetProperty<TProperty, TValue>(properties, value, selector, PropertyOrigin.Default);
    }

    public static ISyntaxPropertyCollection SetProperty<TProperty, TValue>(this ISyntaxPropertyCollection properties, TValue value, ISyntaxNodeSelector selector, PropertyOrigin origin) where TProperty : ISyntaxProperty<TValue> {
        if (properties == null) {
            throw new ArgumentNullException(nameof(properties));
        }

        // The value carries its origin, so later reads and IsValueModified can compare that origin
        // against thresholds such as Modifier.
        var modification = new PropertyValue<TValue>(new TraceableValue<TValue>(value, origin));
        return properties.SetProperty<TProperty, TValue>(modification, selector);
    }
}
