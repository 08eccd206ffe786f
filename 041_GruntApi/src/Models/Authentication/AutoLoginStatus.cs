/*
 * Status inside CheckAutoLoginResponse, read by name: Unauthorized or Validated.
 */
namespace Grunt.Api.Models.Authentication;

public enum AutoLoginStatus
{
    Unauthorized,
    Validated,
}
