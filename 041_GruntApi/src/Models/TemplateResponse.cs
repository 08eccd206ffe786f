/*
 * Template metadata returned by create and get calls; both timestamps keep their UTC offsets.
 */
using System;

namespace Grunt.Api.Models;

public sealed record TemplateResponse(string Id, string CollectionId, string Name, TemplateType Type, string Author, DateTimeOffset CreatedAt,
    DateTimeOffset UpdatedAt, string UpdatedBy, int Width, int Height);
