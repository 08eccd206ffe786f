/*
 * Memberless body that GetLicense posts, so it goes out as {}.
 */
namespace Grunt.Api.Models.Licenses;

public sealed record GetLicenseRequest;
