namespace Dratanor.Oak.Core.Licensing.Models
{
    /// <summary>
    /// A state of the licence state machine.
    /// </summary>
    public interface ILicenseState
    {
    }
}
