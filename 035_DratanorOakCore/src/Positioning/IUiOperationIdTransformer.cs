/*
 * Transforms one operation id string into another.
 */
namespace Dratanor.Oak.Core.Positioning;

public interface IUiOperationIdTransformer
{
    string Transform(string originalId);
}
