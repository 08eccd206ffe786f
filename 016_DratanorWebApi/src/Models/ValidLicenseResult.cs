/*
 * Immutable successful license result whose internal constructor rejects a null license id or
 * signature, while the two long values and the suspension flag are stored unchecked.
 */
using System;

namespace Dratanor.WebApi.Models {
	public class ValidLicenseResult : ILicenseResult {
		internal ValidLicenseResult(string licenseId, long validUntil, long renewBefore, string signature, bool suspended) {
			// Throws before the object is returned, so no caller gets a half-built instance.
			LicenseId = licenseId ?? throw new ArgumentNullException(nameof(licenseId));
			ValidUntil = validUntil;
			RenewBefore = renewBefore;
			Signature = signature ?? throw new ArgumentNullException(nameof(signature));
			Suspended = suspended;
		}

		public string LicenseId { get; }
		public long RenewBefore { get; }
		public string Signature { get; }
		public bool Suspended { get; }
		public long ValidUntil { get; }
	}
}
