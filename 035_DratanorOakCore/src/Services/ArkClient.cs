/*
 * Nested records shape a template search request and its response, which lists slide hits.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Services
{
    public sealed class ArkClient
    {
        public sealed record TemplateSearchRequestDto(string Query, int? MaxResults);

        public sealed record TemplateSearchResponseDto(List<ArkSlideSearchHit> Results);
    }
}
