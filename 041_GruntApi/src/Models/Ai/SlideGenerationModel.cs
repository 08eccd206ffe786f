namespace Grunt.Api.Models.Ai;

/// <summary>
/// The model a slide is generated with, by its name.
/// </summary>
public sealed record SlideGenerationModel(string Raw);
