/*
 * Exposes one ColorIndex value, typed as object, so callers must cast it to the type they expect.
 */
namespace Dratanor.PowerPoint
{
    public interface IInterior
    {
        object ColorIndex { get; }
    }
}
