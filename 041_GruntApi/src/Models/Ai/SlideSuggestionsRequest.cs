/*
 * Body for SlideSuggestions, shaped exactly like SlideReviewRequest.
 */
using System.Text.Json;

namespace Grunt.Api.Models.Ai;

public sealed record SlideSuggestionsRequest(JsonElement SlideJson, string ImageBase64);
