/*
 * Declares a property value interface that adds no members to its base.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyValue<TValue> : ISyntaxPropertyValueBase<TValue>
{
}
