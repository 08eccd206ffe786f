namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Checks whether the current user's license qualifies them to hold an AI Editor seat.
/// </summary>
public interface IAiSeatCapabilityCheck
{
    /// <summary>
    /// Determines whether the current user already holds an AI Editor seat.
    /// </summary>
    bool HasSeat();

    /// <summary>
    /// Determines whether the current user's license qualifies them for an AI Editor seat.
    /// </summary>
    bool HasEligibleBusinessLicense();
}
