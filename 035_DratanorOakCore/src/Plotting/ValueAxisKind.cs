/*
 * The value axis kinds: none or linear.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum ValueAxisKind
{
    None,

    Linear,
}
