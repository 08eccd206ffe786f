namespace Dratanor.Oak.Core.StateMachine.Views;

/// <summary>
/// Prompt for personal trial licences.
/// </summary>
/// <param name="daysLeft">Days remaining in the trial.</param>
/// <param name="length">Total trial length in days.</param>
/// <param name="hoursLeft">Hours remaining in the trial.</param>
public sealed class PersonalTrialPrompt(int daysLeft, int length, int hoursLeft) : ITrialPrompt
{
    /// <summary>
    /// Hours are passed separately from days, so the prompt can show time left in hours as well as
    /// days.
    /// </summary>
    public int DaysLeft { get; } = daysLeft;
    public int HoursLeft { get; } = hoursLeft;
    public int Length { get; } = length;
}
