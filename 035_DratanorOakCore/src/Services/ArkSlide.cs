/*
 * Records for search hits and download descriptors, plus a source-generated System.Text.Json
 * context covering them and the search request and response records, with camelCase property names
 * and case-insensitive reading.
 */
using System;

namespace Dratanor.Oak.Core.Services
{
    /// <summary>
    /// Title and Snippet are nullable, so a deserialized hit may lack either one.
    /// </summary>
    public sealed record ArkSlideSearchHit(
        Guid TemplateId,
        double Confidence,
        string? Title,
        string DeckName,
        int SlideNumber,
        string? Snippet);

    public sealed record ArkDownloadDescriptor(string BlobId, string Url);

    [System.Text.Json.Serialization.JsonSourceGenerationOptions(PropertyNamingPolicy = System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase, PropertyNameCaseInsensitive = true)]
    [System.Text.Json.Serialization.JsonSerializable(typeof(ArkSlideSearchHit))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(ArkClient.TemplateSearchRequestDto))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(ArkClient.TemplateSearchResponseDto))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(ArkDownloadDescriptor))]
    internal sealed partial class ArkJsonContext : System.Text.Json.Serialization.JsonSerializerContext { }
}
