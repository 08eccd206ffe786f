/*
 * Converts AutoLoginState to and from a JSON string for System.Text.Json; reading never fails on
 * an unexpected token.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// The state is the string "validated"; any other value reads as NotValidated.
/// </summary>
public sealed class AutoLoginStateConverter : JsonConverter<AutoLoginState>
{
    /// <summary>
    /// The comparison is case-sensitive, so "Validated", null or a number all read as NotValidated.
    /// </summary>
    public override AutoLoginState Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => reader.TokenType == JsonTokenType.String && reader.GetString() == "validated" ? AutoLoginState.Validated : AutoLoginState.NotValidated;

    /// <summary>
    /// Any state but Validated writes "not-validated", which Read maps back to NotValidated.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, AutoLoginState value, JsonSerializerOptions options)
        => writer.WriteStringValue(value == AutoLoginState.Validated ? "validated" : "not-validated");
}
