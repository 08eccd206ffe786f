/*
 * Contract for checking a signature against an email address, fingerprint, renewal value and
 * capability.
 */
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Licensing
{
	public interface ILicenseVerification
	{
		Boolean VerifySignature(String signature, String emailAddress, String fingerprint, Int64 renewBefore, LicenseCapability licenseCapability);
	}
}
