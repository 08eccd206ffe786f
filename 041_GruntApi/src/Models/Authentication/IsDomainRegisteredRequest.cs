/*
 * Unauthenticated body for IsDomainRegistered: an email plus a ReleaseVersion.
 */
using Grunt.Api.Models.Versions;

namespace Grunt.Api.Models.Authentication;

public sealed record IsDomainRegisteredRequest(string Email, ReleaseVersion Version);
