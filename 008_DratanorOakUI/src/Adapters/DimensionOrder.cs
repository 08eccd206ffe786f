/*
 * Values start at 1, so default(DimensionOrder) is neither named member.
 */
namespace Dratanor.Oak.UI.Adapters
{
    public enum DimensionOrder
    {
        Auto = 1,
        BaseOnData = 2,
    }
}
