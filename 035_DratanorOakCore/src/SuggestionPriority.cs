/*
 * Ordered priority scale running from Avoid at -2 to Prioritize at 2, with Normal at 0.
 */
namespace Dratanor.Oak.Core
{
    public enum SuggestionPriority
    {
        Avoid = -2,
        Penalize = -1,
        Normal = 0,
        Prefer = 1,
        Prioritize = 2,
    }
}
