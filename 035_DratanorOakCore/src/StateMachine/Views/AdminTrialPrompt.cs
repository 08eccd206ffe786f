using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Views;

/// <summary>
/// Prompt for business trial admins, listing trial members.
/// </summary>
/// <param name="daysLeft">Days remaining in the trial.</param>
/// <param name="length">Total trial length in days.</param>
/// <param name="memberNames">Names of trial members included in the licence.</param>
/// <param name="memberOverflow">Number of additional members not shown.</param>
public sealed class AdminTrialPrompt(int daysLeft, int length, ImmutableArray<string> memberNames, int memberOverflow)
    : ITrialPrompt
{
    public int DaysLeft { get; } = daysLeft;
    /// <summary>
    /// Admin prompts always report zero hours; only days are shown.
    /// </summary>
    public int HoursLeft { get; } = 0;
    public int Length { get; } = length;
    /// <summary>
    /// The member names shown; MemberOverflow counts members beyond this list.
    /// </summary>
    public ImmutableArray<string> MemberNames { get; } = memberNames;
    public int MemberOverflow { get; } = memberOverflow;
}
