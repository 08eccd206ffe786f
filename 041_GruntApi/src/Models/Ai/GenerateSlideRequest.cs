/*
 * Body for GenerateSlide; State and Data pass through as raw JSON.
 */
using System.Text.Json;
using Grunt.Api.Models.Versions;

namespace Grunt.Api.Models.Ai;

public sealed record GenerateSlideRequest(ReleaseVersion Version, SlideGenerationModel Model, JsonElement State, JsonElement Data);
