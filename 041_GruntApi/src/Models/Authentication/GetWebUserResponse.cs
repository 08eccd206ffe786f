/*
 * Reply of GetWebUser; WebUserId may be null, and EmailVerified is a flag.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record GetWebUserResponse(string? WebUserId, bool EmailVerified);
