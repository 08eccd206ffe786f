/*
 * Modifier producing a CalculatedValue of the type argument; WithCalculatedValue returns a
 * producer with the same type argument.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Calculation;

public interface ICalculatedValueProducer<TValue> : IModifier
{
    CalculatedValue<TValue> CalculatedValue { get; }

    ICalculatedValueProducer<TValue> WithCalculatedValue(CalculatedValue<TValue> calculatedValue);
}
