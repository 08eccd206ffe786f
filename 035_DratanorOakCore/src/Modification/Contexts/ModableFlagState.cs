/*
 * Values start at 1, so default(ModableFlagState) matches no named member.
 */
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public enum ModableFlagState
    {
        Automatic = 1,
        Manual = 2
    }
}
