/*
 * Property value that can also check itself against an ambient context and return a bool.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyValidationValue<TValue> : ISyntaxPropertyValueBase<TValue>
{
    bool Validate(ISyntaxAmbientContext ambientContext);
}
