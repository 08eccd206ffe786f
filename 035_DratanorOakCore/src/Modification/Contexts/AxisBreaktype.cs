/*
 * Lists the kinds of axis break; Default is its only member.
 */
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public enum AxisBreakType
    {
        Default
    }
}
