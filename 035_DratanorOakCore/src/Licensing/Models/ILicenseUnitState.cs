namespace Dratanor.Oak.Core.Licensing.Models
{
    /// <summary>
    /// The state of the licence unit a signed-in user holds.
    /// </summary>
    public interface ILicenseUnitState
    {
    }
}
