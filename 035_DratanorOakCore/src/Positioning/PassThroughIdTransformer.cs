/*
 * Returns every identifier exactly as it was given.
 */
namespace Dratanor.Oak.Core.Positioning;

public sealed class PassThroughIdTransformer : IUiOperationIdTransformer
{
    public string Transform(string originalId)
    {
        return originalId;
    }
}
