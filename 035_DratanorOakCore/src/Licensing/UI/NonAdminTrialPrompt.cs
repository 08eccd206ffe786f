/*
 * Trial prompt data for a non-admin: days left, trial length and the admin's email address, stored
 * unchecked. Unlike TrialPromptUIOperation, Length is not raised to at least DaysLeft.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Licensing.UI
{
    public sealed class NonAdminTrialPrompt : ITrialPrompt
    {
        public NonAdminTrialPrompt(int daysLeft, int length, string adminEmail)
        {
            DaysLeft = daysLeft;
            Length = length;
            AdminEmail = adminEmail;
        }

        public string AdminEmail { get; }
        public int DaysLeft { get; }
        public int Length { get; }

    }
}
