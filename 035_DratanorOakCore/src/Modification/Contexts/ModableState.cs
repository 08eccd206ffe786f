/*
 * Unlike ModableFlagState, Automatic here is 0, the enum's default value.
 */
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public enum ModableState
    {
        Automatic = 0,
        Manual = 1
    }
}
