namespace Dratanor.WebApi.Models {
	/// <summary>
	/// Answer of ApiClient.ValidateLicense: ValidLicenseResult or InvalidLicenseResult.
	/// </summary>
	public interface ILicenseResult {
	}
}
