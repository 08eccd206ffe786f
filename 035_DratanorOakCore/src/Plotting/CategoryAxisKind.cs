/*
 * The category axis kinds: None, which is 0, and Simple, which is set explicitly to 1.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum CategoryAxisKind
{
    None,

    Simple = 1,
}
