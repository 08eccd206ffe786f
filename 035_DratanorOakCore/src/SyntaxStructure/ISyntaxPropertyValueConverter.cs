/*
 * Converts a value of one source type into a value of another type.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyValueConverter<TSourceValue, TValue>
{
    TValue Convert(TSourceValue sourceValue);
}
