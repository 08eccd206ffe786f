/*
 * Property value fixed at construction. ResolveValue ignores the context, chained resolver,
 * properties and calculations, and returns the same traceable value every time. Create first wraps
 * a raw value together with its origin.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    #region Value

    public sealed class PropertyValue<TValue> : ISyntaxPropertyValue<TValue>
    {
        private readonly ITraceableValue<TValue> _value;

        public PropertyValue(
            ITraceableValue<TValue> value)
        {
            // A null traceable value is rejected with ArgumentNullException.
            _value = value ?? throw new ArgumentNullException("value");
        }

        public static PropertyValue<TValue> Create(
            TValue value,
            PropertyOrigin origin)
        {
            var traceableValue = new TraceableValue<TValue>(value, origin);
            return new PropertyValue<TValue>(traceableValue);
        }

        public ITraceableValue<TValue> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<TValue> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            return _value;
        }
    }
    #endregion
}
