/*
 * Ignores the given identifier and returns a newly generated GUID string on each call.
 */
namespace Dratanor.Oak.Core.Positioning;

public sealed class RandomIdTransformer : IUiOperationIdTransformer
{
    public string Transform(string originalId)
    {
        return Guid.NewGuid().ToString();
    }
}
