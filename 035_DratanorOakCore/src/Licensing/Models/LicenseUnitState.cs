/*
 * Immutable details of a license unit: renewal deadline, capability flags, signature, information
 * and validation state. WithValidationState returns a copy that differs only in its validation
 * state.
 */
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.Licensing.Models
{
    public class LicenseUnitState : ILicenseUnitState
    {
        /// <summary>
        /// No argument is checked. ToString reads RenewBefore as UTC DateTime ticks, so 0 shows as
        /// 0001-01-01 00:00:00, and a negative or too-large value makes ToString throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public LicenseUnitState(long renewBefore, LicenseCapability capabilities, string signature, ILicenseUnitInformation information, LicenseValidationState validationState)
        {
            RenewBefore = renewBefore;
            Capabilities = capabilities;
            Signature = signature;
            Information = information;
            ValidationState = validationState;
        }

        public LicenseCapability Capabilities { get; }
        public ILicenseUnitInformation Information { get; }
        public long RenewBefore { get; }
        public string Signature { get; }
        public LicenseValidationState ValidationState { get; }

        public override string ToString()
        {
            return $"[LicenseUnitState ({ValidationState})] RenewBefore: {new DateTime(RenewBefore, DateTimeKind.Utc)} Capability: {Capabilities} Information: {Information}";
        }

        public LicenseUnitState WithValidationState(LicenseValidationState validationState)
        {
            // Signature, capabilities and information carry over unchanged to the new instance.
            return new LicenseUnitState(RenewBefore, Capabilities, Signature, Information, validationState);
        }
    }
}
