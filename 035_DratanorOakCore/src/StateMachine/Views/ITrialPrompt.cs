/*
 * Gives a trial's remaining days and hours and its length, all as ints.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public interface ITrialPrompt
{
    int DaysLeft { get; }
    int HoursLeft { get; }
    int Length { get; }
}
