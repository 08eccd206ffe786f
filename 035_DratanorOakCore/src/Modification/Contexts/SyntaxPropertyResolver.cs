/*
 * Bundles a property collection with the ambient context and calculation results, so callers can
 * resolve a property for a node path with one call. ResolveValue queries the collection with the
 * Everything threshold and unwraps the traced value. GetDataValue reads data either through a row
 * or column pointer or through DataProperty. The SetProperty overloads return new resolvers with
 * an updated collection and keep the same context and calculations.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class SyntaxPropertyResolver : ISyntaxPropertyResolver
    {
        /// <summary>
        /// Copies the three parts from the package; a null package throws NullReferenceException.
        /// </summary>
        public static SyntaxPropertyResolver From(ISyntaxPackageResult package)
        {
            return new SyntaxPropertyResolver(
                package.Properties,
                package.AmbientContext,
                package.Calculations);
        }

        public SyntaxPropertyResolver(
            ISyntaxPropertyCollection properties,
            ISyntaxAmbientContext ambientContext,
            ISyntaxCalculationResultCollection calculations)
        {
            Properties = properties
                ?? throw new System.ArgumentNullException(nameof(properties));

            AmbientContext = ambientContext
                ?? throw new System.ArgumentNullException(nameof(ambientContext));

            Calculations = calculations
                ?? throw new System.ArgumentNullException(nameof(calculations));
        }

        public ISyntaxAmbientContext AmbientContext
        {
            get;
        }

        public ISyntaxCalculationResultCollection Calculations
        {
            get;
        }

        public ISyntaxPropertyCollection Properties
        {
            get;
        }

        public ITextContent GetDataValue(ISyntaxNodePath path, DataPointerConstraint constraint)
        {
            // A constraint with a row or column key reads the data directly from the ambient
            // context, yielding EmptyRun.Default when nothing is found. Without either key, the
            // value comes from whichever DataProperty entry matches the path, or from the
            // fallback.
            if (constraint.ColumnKey.HasValue || constraint.RowKey.HasValue)
                return DataPointer.GetData(path, AmbientContext, constraint)
                    .GetValueOrDefault((ITextContent)EmptyRun.Default);

            return this.ResolveValue<ITextContent, DataProperty>(
                path);
        }

        public TValue ResolveValue<TValue, TProperty>(
            ISyntaxNodePath path)
            where TProperty : ISyntaxProperty<TValue>
        {
            // Everything is passed as the threshold, so no entry is skipped because of its origin.
            return Properties.ResolveContainer<TValue, TProperty>(
                path,
                AmbientContext,
                Calculations,
                PropertyOrigin.Everything)
                .Value;
        }

        public SyntaxPropertyResolver SetProperty<TProperty, TValue>(
            ISyntaxPropertyValue<TValue> propertyValue,
            ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<TValue>
        {
            return new SyntaxPropertyResolver(
                Properties.SetProperty<TProperty, TValue>(
                    propertyValue,
                    selector),
                AmbientContext,
                Calculations);
        }

        /// <summary>
        /// Wraps a plain value as a PropertyValue traced with Default origin; that origin is
        /// compared against the threshold like any other entry's.
        /// </summary>
        public SyntaxPropertyResolver SetProperty<TProperty, TValue>(
            TValue value,
            ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<TValue>
        {
            var resolver = new PropertyValue<TValue>(
                new TraceableValue<TValue>(value, PropertyOrigin.Default));

            return new SyntaxPropertyResolver(
                Properties.SetProperty<TProperty, TValue>(
                    resolver,
                    selector),
                AmbientContext,
                Calculations);
        }
    }
}
