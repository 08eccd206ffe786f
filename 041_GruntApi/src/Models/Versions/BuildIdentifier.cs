/*
 * Wraps one int, serialized as {"identifier": n}.
 */
namespace Grunt.Api.Models.Versions;

public sealed record BuildIdentifier(int Identifier);
