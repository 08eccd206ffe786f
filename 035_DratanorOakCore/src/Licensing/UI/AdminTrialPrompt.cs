/*
 * Trial prompt data for an admin: days left, trial length, member names and a member overflow
 * count. Values are stored as given, and nothing ties MemberOverflow to the number of entries in
 * MemberNames.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Licensing.UI
{
    public sealed class AdminTrialPrompt : ITrialPrompt
    {
        public AdminTrialPrompt(int daysLeft, int length, ImmutableArray<string> memberNames, int memberOverflow)
        {
            DaysLeft = daysLeft;
            Length = length;
            MemberNames = memberNames;
            MemberOverflow = memberOverflow;
        }

        public int DaysLeft { get; }
        public int Length { get; }

        public ImmutableArray<string> MemberNames { get; }

        public int MemberOverflow { get; }
    }
}
