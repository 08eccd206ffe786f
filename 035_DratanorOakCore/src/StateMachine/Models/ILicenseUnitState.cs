/*
 * Exposes the license capabilities that have been validated for this unit.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public interface ILicenseUnitState
{
    LicenseCapability GetValidatedCapabilities();
}
