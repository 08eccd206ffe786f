/*
 * Memberless record that GetServiceUsage reads any object reply into.
 */
namespace Grunt.Api.Models.Ai;

public sealed record GetServiceUsageResponse;
