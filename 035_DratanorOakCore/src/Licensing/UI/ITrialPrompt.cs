namespace Dratanor.Oak.Core.Licensing.UI
{
    /// <summary>
    /// Used by dialogs displaying the total length and days left for a free trial.
    /// </summary>
    public interface ITrialPrompt
    {
        /// <summary>
        /// No bound is kept between DaysLeft and Length here.
        /// </summary>
        int Length { get; }
        int DaysLeft { get; }
    }
}
