/*
 * Body for SlideSolutions, sent as {"id": ...} under camel-case naming.
 */
namespace Grunt.Api.Models.Ai;

public sealed record SlideSolutionsRequest(string Id);
