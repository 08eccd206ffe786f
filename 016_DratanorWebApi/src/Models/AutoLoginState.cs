/*
 * Two-valued auto-login outcome, chosen from the response's status string.
 */
namespace Dratanor.WebApi.Models;

public enum AutoLoginState
{
    NotValidated,
    Validated
}
