/*
 * Media type values with fixed numbers: Jpeg 0, Png 1.
 */
using Newtonsoft.Json;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    public enum MediaType
    {
        Jpeg = 0,
        Png = 1
    }
}
