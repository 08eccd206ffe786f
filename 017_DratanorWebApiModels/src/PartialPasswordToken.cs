/*
 * Mutable holder for a single token string, settable after construction.
 */
namespace Dratanor.WebApi.Models
{
  public class PartialPasswordToken
  {
    public string Token { get; set; }
  }
}
