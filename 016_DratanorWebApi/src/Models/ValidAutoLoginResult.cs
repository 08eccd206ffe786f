/*
 * Successful auto-login result holding the token supplied by same-assembly code.
 */
namespace Dratanor.WebApi.Models {
	public class ValidAutoLoginResult : IAutoLoginResult {
		internal ValidAutoLoginResult(string token) {
			Token = token;
		}

		public string Token { get; }
	}
}
