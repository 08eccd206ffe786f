/*
 * Trial prompt data with only days left and trial length, stored as given with no range checks.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Licensing.UI
{
    public sealed class PersonalTrialPrompt : ITrialPrompt
    {
        public PersonalTrialPrompt(int daysLeft, int length)
        {
            DaysLeft = daysLeft;
            Length = length;
        }

        public int DaysLeft { get; }
        public int Length { get; }
    }
}
