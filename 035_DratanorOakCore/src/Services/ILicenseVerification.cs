/*
 * Checks a license signature against an email address, fingerprint, renewBefore value and
 * capability, returning a bool.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Services;

public interface ILicenseVerification
{
    bool VerifySignature(string signature, string emailAddress, string fingerprint, long renewBefore, LicenseCapability licenseCapability);
}
