/*
 * License unit that reports no capability flags at all.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public class NoLicenseUnitState : ILicenseUnitState
{
    public LicenseCapability GetValidatedCapabilities()
    {
        return default;
    }
}
