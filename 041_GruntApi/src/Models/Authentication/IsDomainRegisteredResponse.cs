/*
 * Memberless record that IsDomainRegistered deserializes its reply into.
 */
namespace Grunt.Api.Models.Authentication;

public sealed record IsDomainRegisteredResponse;
