/*
 * Body for PersistentGrant, written as "fingerprint" and "clientId" fields.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record PersistentGrantRequest(string Fingerprint, string ClientId);
