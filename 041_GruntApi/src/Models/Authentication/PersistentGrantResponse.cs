/*
 * Reply of PersistentGrant: fingerprint, email and name strings.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record PersistentGrantResponse(string Fingerprint, string Email, string Name);
