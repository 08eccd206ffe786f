/*
 * Combines a base value with a top value into one value of the same type.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyValueBlender<TValue>
{
    TValue Blend(TValue baseValue, TValue topValue);
}
