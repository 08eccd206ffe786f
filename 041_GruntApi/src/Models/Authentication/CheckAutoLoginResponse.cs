/*
 * Reply of CheckAutoLogin; Status is read by name, and Token may be null.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record CheckAutoLoginResponse(AutoLoginStatus Status, string? Token);
