/*
 * Reply of RequestTokenLogin, carrying a single token string.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record RequestTokenLoginResponse(string Token);
