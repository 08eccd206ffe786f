/*
 * Body for ExchangeToken, sent without authentication as {"token": ...}.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record ExchangeTokenRequest(string Token);
