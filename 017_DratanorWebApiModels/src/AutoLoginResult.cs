/*
 * Pairs an auto-login status with a token string, both set only by the constructor.
 */
namespace Dratanor.WebApi.Models
{
  public class AutoLoginResult
  {
    public AutoLoginResult(AutoLoginState status, string token)
    {
      Status = status;
      Token = token;
    }

    public AutoLoginState Status { get; private set; }

    public string Token { get; private set; }
  }
}
