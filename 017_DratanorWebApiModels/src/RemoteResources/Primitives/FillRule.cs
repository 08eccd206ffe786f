/*
 * Fill rule values with fixed numbers: EvenOdd 0, Nonzero 1.
 */
namespace Dratanor.WebApi.Models.RemoteResources.Primitives
{
    public enum FillRule
    {
        EvenOdd = 0,
        Nonzero = 1
    }
}
