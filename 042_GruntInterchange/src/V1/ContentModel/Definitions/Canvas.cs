using System.Text.Json.Serialization;

namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The root of an interchange document: the components placed on one canvas.
/// </summary>
public sealed class Canvas
{
    [JsonPropertyName("$schema")]
    public string? Schema { get; set; }

    public IReadOnlyList<Component>? Components { get; set; }
}
