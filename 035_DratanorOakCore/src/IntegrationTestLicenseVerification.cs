/*
 * Accepts every signature: VerifySignature returns true whatever arguments it receives.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core;

public class IntegrationTestLicenseVerification : Services.ILicenseVerification
{
    public bool VerifySignature(string signature, string emailAddress, string fingerprint, long renewBefore,
        LicenseCapability licenseCapability)
    {
        return true;
    }
}
