/*
 * Reply of ExchangeToken, carrying a single access token string.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record ExchangeTokenResponse(string AccessToken);
