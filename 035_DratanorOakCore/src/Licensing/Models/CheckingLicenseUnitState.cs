/*
 * License-unit state for a check in progress, remembering in FromState the unit state it started
 * from, without a null check.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public class CheckingLicenseUnitState : ILicenseUnitState
    {
        public CheckingLicenseUnitState(ILicenseUnitState fromState)
        {
            FromState = fromState;
        }

        public ILicenseUnitState FromState { get; }
    }
}
