/*
 * Only a System.Text.Json converter is attached here, not a Newtonsoft one.
 */
using System;

namespace Dratanor.WebApi.Models.StylePreferences
{
    [System.Text.Json.Serialization.JsonConverter(typeof(ColorSchemeConverter))]
    public interface IColorScheme
    {
        Guid Key { get; }

        string Name { get; }
    }
}
