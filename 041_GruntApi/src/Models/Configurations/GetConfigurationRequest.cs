/*
 * Memberless body that GetConfiguration posts, so it goes out as {}.
 */
namespace Grunt.Api.Models.Configurations;

public sealed record GetConfigurationRequest;
