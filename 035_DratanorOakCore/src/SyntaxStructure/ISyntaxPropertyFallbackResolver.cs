/*
 * Supplies a value of the requested type for a property identified by its Type.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyFallbackResolver
{
	TValue GetValue<TValue>(Type propertyType);
}
