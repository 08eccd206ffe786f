namespace Dratanor.WebApi.Models {
	/// <summary>
	/// Answer of ApiClient.CheckAutoLogin: the token once the e-mail link is confirmed.
	/// </summary>
	public interface IAutoLoginResult {
		string Token { get; }
	}
}
