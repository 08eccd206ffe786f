/*
 * Unauthenticated body for RequestEmailLogin: an email plus an EmailLoginContext.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record RequestEmailLoginRequest(string Email, EmailLoginContext Context);
