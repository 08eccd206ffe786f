/*
 * Memberless body that Log posts without authentication as {}.
 */
namespace Grunt.Api.Models.Logs;

public sealed record LogRequest;
