/*
 * Two-state mode that defaults to Automatic, because Automatic is the zero member.
 */
namespace Dratanor.Oak.Core.Modification;

public enum ModableState
{
    Automatic,
    Manual
}
