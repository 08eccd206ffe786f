/*
 * Body for CheckAutoLogin, serialized as {"partialToken": ...}.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record CheckAutoLoginRequest(string PartialToken);
