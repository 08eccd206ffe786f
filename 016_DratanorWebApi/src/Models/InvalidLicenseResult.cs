/*
 * Carries no data; its type alone signals an invalid license.
 */
namespace Dratanor.WebApi.Models {
	public class InvalidLicenseResult : ILicenseResult {
		internal InvalidLicenseResult() {
		}
	}
}
