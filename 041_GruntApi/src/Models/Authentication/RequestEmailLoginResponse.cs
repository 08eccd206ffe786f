namespace Grunt.Api.Models.Authentication;

/// <summary>
/// The token to poll with until the e-mail link is confirmed; null when the address has no account.
/// </summary>
public sealed record RequestEmailLoginResponse(string? PartialToken);
