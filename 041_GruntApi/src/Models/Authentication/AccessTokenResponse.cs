/*
 * Memberless record that GetAccessToken deserializes its reply into.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record AccessTokenResponse;
