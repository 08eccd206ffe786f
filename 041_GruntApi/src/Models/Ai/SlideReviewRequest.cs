/*
 * Body for SlideReview: slide JSON as-is plus an ImageBase64 string.
 */
using System.Text.Json;

namespace Grunt.Api.Models.Ai;

public sealed record SlideReviewRequest(JsonElement SlideJson, string ImageBase64);
