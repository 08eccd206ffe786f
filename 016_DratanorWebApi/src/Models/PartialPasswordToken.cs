/*
 * Settable container for a single token string.
 */
namespace Dratanor.WebApi.Models;

#nullable disable
public class PartialPasswordToken
{
    public PartialPasswordToken()
    {
    }

    public string Token { get; set; }
}
