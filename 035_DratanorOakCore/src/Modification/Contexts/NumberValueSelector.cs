/*
 * Accepts a node whose data value, fetched through the property resolver with the configured
 * pointer constraint, is a number that satisfies the configured operator against the configured
 * value; other value types are rejected.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class NumberValueSelector : ISyntaxNodeSelector
    {
        private readonly DataPointerConstraint _constraint;
        private readonly NumberValueFilterOperator _operator;
        private readonly double _value;

        public NumberValueSelector(NumberValueFilterOperator @operator, double value, DataPointerConstraint constraint)
        {
            _operator = @operator;
            _value = value;
            _constraint = constraint;
        }

        private bool Accepts(double comparand, double value)
        {
            return _operator.Matches(comparand, value);
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver properties)
        {
            if (!(properties.GetDataValue(path, _constraint) is NumberRun number))
            {
                return false;
            }

            // The configured value is passed as the first argument to Matches and the node's
            // number as the second, so operand order follows that call.
            return Accepts(_value, number.Number.Value);
        }
    }
}
