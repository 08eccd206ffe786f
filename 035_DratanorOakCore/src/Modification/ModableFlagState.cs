/*
 * Two-state flag mode numbered from 1, so default(ModableFlagState) is 0 and matches no named
 * member.
 */
namespace Dratanor.Oak.Core.Modification;

public enum ModableFlagState
{
    Automatic = 1,
    Manual = 2
}
