/*
 * Auto-login failure result; Token is never assigned, so it stays null.
 */
namespace Dratanor.WebApi.Models {
	public class NotValidAutoLoginResult : IAutoLoginResult {
		internal NotValidAutoLoginResult() {
		}

		public string Token { get; }
	}
}
