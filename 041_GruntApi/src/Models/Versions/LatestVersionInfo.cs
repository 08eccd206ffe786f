/*
 * Memberless reply of GetLatestVersionInfo, which is fetched without authentication.
 */
namespace Grunt.Api.Models.Versions;

public sealed record LatestVersionInfo;
