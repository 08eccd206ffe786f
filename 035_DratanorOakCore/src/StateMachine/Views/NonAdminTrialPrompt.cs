/*
 * Trial prompt data for a non-admin member: days left, trial length and an admin email address.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Views;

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
    public int HoursLeft { get; }
    public int Length { get; }
}
