namespace Dratanor.Oak.Core.Licensing.Models
{
    /// <summary>
    /// Unchecked is 0, so a default-initialized value reads as not yet validated.
    /// </summary>
    public enum LicenseValidationState
    {
        /// <summary>
        /// Indicates the corresponding license has not been checked for validation yet.
        /// </summary>
        Unchecked,
        /// <summary>
        /// Indicates the corresponding license has an expired release date (or in the case of a trial, an expired trial date).
        /// </summary>
        Expired,
        /// <summary>
        /// Indicates the corresponding license has not been issued for after the last rebuild. 
        /// </summary>
        OutOfDate,
        /// <summary>
        /// Indicates the corresponding license is OK and being used.
        /// </summary>
        Valid
    }
}
