/*
 * Extension helpers on property collections for reading and writing typed properties with origin
 * tracking. Each read goes through the collection's origin-thresholded ResolveContainer: the
 * general reads use PropertyOrigin.Everything and the static read uses StaticFormatting. Each
 * write wraps the value in a traceable value carrying an origin. Note that the resolve methods
 * take <TValue, TProperty> while SetProperty takes <TProperty, TValue>.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public static class SyntaxPropertyCollectionExtensions
    {
        /// <summary>
        /// The check depends on the order of PropertyOrigin: any origin at or above Modifier counts
        /// as modified.
        /// </summary>
        public static bool IsValueModified<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue>
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            return ResolveContainer<TValue, TProperty>(collection, path, ambientContext, calculations).Origin >= PropertyOrigin.Modifier;
        }

        public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue>
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            return collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations, PropertyOrigin.Everything);
        }

        /// <summary>
        /// The StaticFormatting threshold is passed instead of Everything, so the resolved value is
        /// bounded by that origin.
        /// </summary>
        public static TValue ResolveStaticValue<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue>
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            return collection.ResolveContainer<TValue, TProperty>(path, ambientContext, calculations, PropertyOrigin.StaticFormatting).Value;
        }

        /// <summary>
        /// The resolved value is taken from the Everything-threshold container, and the trace is
        /// dropped.
        /// </summary>
        public static TValue ResolveValue<TValue, TProperty>(this ISyntaxPropertyCollection collection, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) where TProperty : ISyntaxProperty<TValue>
        {
            if (collection == null)
            {
                throw new NullReferenceException(nameof(collection));
            }
            return ResolveContainer<TValue, TProperty>(collection, path, ambientContext, calculations).Value;
        }

        /// <summary>
        /// Values set without an explicit origin are recorded with PropertyOrigin.Default.
        /// </summary>
        public static ISyntaxPropertyCollection SetProperty<TProperty, TValue>(this ISyntaxPropertyCollection properties, TValue value, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>
        {
            return SetProperty<TProperty, TValue>(properties, value, selector, PropertyOrigin.Default);
        }

        public static ISyntaxPropertyCollection SetProperty<TProperty, TValue>(this ISyntaxPropertyCollection properties, TValue value, ISyntaxNodeSelector selector, PropertyOrigin origin) where TProperty : ISyntaxProperty<TValue>
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            // The origin travels with the value, so later resolves and IsValueModified can see
            // where it came from.
            var propertyValue = new PropertyValue<TValue>(new TraceableValue<TValue>(value, origin));
            // The collection returned by the inner SetProperty is passed back to the caller, so
            // callers should use the returned value.
            return properties.SetProperty<TProperty, TValue>(propertyValue, selector);
        }
    }
}
