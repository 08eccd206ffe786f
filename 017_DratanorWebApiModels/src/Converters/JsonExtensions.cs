/*
 * Extension methods on System.Text.Json's Utf8JsonReader and Utf8JsonWriter that read and write
 * JSON arrays, objects picked apart by property name, and string-keyed dictionaries. The readers
 * expect the reader to sit on the opening StartArray or StartObject token. They consume input
 * through the matching end token, and they throw JsonException for any other shape or when the
 * input ends first. Array helpers come in pairs: one takes a delegate that handles each element,
 * and a shorthand passes a static lambda that calls JsonSerializer. The writers emit a property
 * name followed by a value, and the Optional writers emit nothing at all for a missing value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace Dratanor.WebApi.Models.Converters
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Called with the reader on an element's first token. It must leave the reader on that
        /// element's last token, because the caller's loop calls Read next.
        /// JsonSerializer.Deserialize with a ref reader behaves this way.
        /// </summary>
        public delegate T ReadDelegate<T>(ref Utf8JsonReader reader,
            JsonSerializerOptions? options = null);

        /// <summary>
        /// Writes one bare element value with no property name, since the caller is inside an
        /// array.
        /// </summary>
        public delegate void WriteDelegate<T>(Utf8JsonWriter writer,
            T value, JsonSerializerOptions? options = null);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> ReadImmutableArray<T>(
            this ref Utf8JsonReader reader,
            JsonSerializerOptions? options = null)
        {
            // The null-forgiving operator means a JSON null element becomes default(T) and is
            // added to the result as is.
            return reader.ReadImmutableArray<T>(
                static (ref Utf8JsonReader r, JsonSerializerOptions? o)
                    => JsonSerializer.Deserialize<T>(ref r, o)!,
                options);
        }

        public static ImmutableArray<T> ReadImmutableArray<T>(
            this ref Utf8JsonReader reader,
            ReadDelegate<T> innerRead,
            JsonSerializerOptions? options = null)
        {
            // Precondition: the reader is already on StartArray, as it is at the start of a
            // converter's Read.
            if (reader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            var builder = ImmutableArray.CreateBuilder<T>();

            // Each Read lands on the next element's first token or on EndArray. For [1,2]: Read
            // gives 1, innerRead consumes it, Read gives 2, Read gives EndArray, and the result is
            // [1,2]. For [] the first Read returns an empty array.
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndArray)
                    return builder.ToImmutable();

                var read = innerRead(ref reader, options);

                builder.Add(read);
            }

            // Reached only when the input runs out before the matching EndArray.
            throw new JsonException();
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<T> ReadList<T>(
            this ref Utf8JsonReader reader,
            JsonSerializerOptions? options = null)
        {
            return reader.ReadList<T>(
                static (ref Utf8JsonReader r, JsonSerializerOptions? o)
                    => JsonSerializer.Deserialize<T>(ref r, o)!,
                options);
        }

        /// <summary>
        /// Same loop as the ImmutableArray version, but it returns a mutable List.
        /// </summary>
        public static List<T> ReadList<T>(
            this ref Utf8JsonReader reader,
            ReadDelegate<T> innerRead,
            JsonSerializerOptions? options = null)
        {
            if (reader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            var builder = new List<T>();

            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndArray)
                    return builder;

                var read = innerRead(ref reader, options);

                builder.Add(read);
            }

            throw new JsonException();
        }


        /// <summary>
        /// Returns the value of the one named property and skips every other property. A missing
        /// property, or one whose value is JSON null, falls through to the throw in the EndObject
        /// branch. If the name repeats, the last occurrence wins.
        /// </summary>
        public static T1 ReadTuple<T1>(this ref Utf8JsonReader reader,
            string propertyName,
            JsonSerializerOptions? options = null)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            T1? T1Value = default;

            while (reader.Read())
            {
                // End of tuple
                if (reader.TokenType == JsonTokenType.EndObject)
                    return T1Value ?? throw new JsonException();

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                // On a PropertyName token GetString yields the name. The following Read moves onto
                // the value so that Deserialize or Skip starts at its first token.
                var name = reader.GetString();
                reader.Read();

                // string == is an ordinal, case-sensitive comparison.
                if (name == propertyName)
                {
                    T1Value = JsonSerializer.Deserialize<T1>(ref reader, options);
                    continue;
                }

                // Skip leaves a primitive where it is and moves a nested object or array to its
                // closing token, so the next Read reaches the next property name or EndObject.
                reader.Skip();
            }

            throw new JsonException();
        }


        // 2
        public static (T1? Item1, T2? Item2) ReadTuple<T1, T2>(
            this ref Utf8JsonReader reader,
            (string Item1, string Item2) propertyNames,
            JsonSerializerOptions? options = null)
        {
            // Unlike the single-name version, a missing property stays at default instead of
            // throwing. For names ("a","b") and {"b":2,"c":[1]} the result is (default, 2), and
            // "c" is skipped.
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            T1? T1Value = default;
            T2? T2Value = default;

            while (reader.Read())
            {
                // End of tuple
                if (reader.TokenType == JsonTokenType.EndObject)
                    return (T1Value, T2Value);

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                var name = reader.GetString();
                reader.Read();

                switch (name)
                {
                    // Cases are tested in order, so if two names are equal only the first slot is
                    // ever assigned.
                    case var n when n == propertyNames.Item1:
                        T1Value = JsonSerializer.Deserialize<T1>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item2:
                        T2Value = JsonSerializer.Deserialize<T2>(ref reader, options);
                        break;

                    default:

                        reader.Skip();

                        break;
                }
            }

            throw new JsonException();
        }

        // 3
        public static (T1? Item1, T2? Item2, T3? Item3) ReadTuple<T1, T2, T3>(
            this ref Utf8JsonReader reader,
            (string Item1, string Item2, string Item3) propertyNames,
            JsonSerializerOptions? options = null)
        {
            // Same loop as the two-name version, widened to three slots.
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            T1? T1Value = default;
            T2? T2Value = default;
            T3? T3Value = default;

            while (reader.Read())
            {
                // End of tuple
                if (reader.TokenType == JsonTokenType.EndObject)
                    return (T1Value, T2Value, T3Value);

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                var name = reader.GetString();
                reader.Read();

                switch (name)
                {
                    case var n when n == propertyNames.Item1:
                        T1Value = JsonSerializer.Deserialize<T1>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item2:
                        T2Value = JsonSerializer.Deserialize<T2>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item3:
                        T3Value = JsonSerializer.Deserialize<T3>(ref reader, options);
                        break;

                    default:

                        reader.Skip();

                        break;
                }
            }

            throw new JsonException();
        }

        // 4
        public static (T1? Item1, T2? Item2, T3? Item3, T4? Item4)
            ReadTuple<T1, T2, T3, T4>(
            this ref Utf8JsonReader reader,
            (string Item1, string Item2, string Item3, string Item4) propertyNames,
            JsonSerializerOptions? options = null)
        {
            // Same loop again with four slots; properties not named here are skipped.
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            T1? T1Value = default;
            T2? T2Value = default;
            T3? T3Value = default;
            T4? T4Value = default;

            while (reader.Read())
            {
                // End of tuple
                if (reader.TokenType == JsonTokenType.EndObject)
                    return (T1Value, T2Value, T3Value, T4Value);

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                var name = reader.GetString();
                reader.Read();

                switch (name)
                {
                    case var n when n == propertyNames.Item1:
                        T1Value = JsonSerializer.Deserialize<T1>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item2:
                        T2Value = JsonSerializer.Deserialize<T2>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item3:
                        T3Value = JsonSerializer.Deserialize<T3>(ref reader, options);
                        break;

                    case var n when n == propertyNames.Item4:
                        T4Value = JsonSerializer.Deserialize<T4>(ref reader, options);
                        break;

                    default:

                        reader.Skip();

                        break;
                }
            }

            throw new JsonException();
        }

        // n
        public static void ReadTuple<T>(this ref Utf8JsonReader reader,
            ReadOnlySpan<string> propertyNames, Span<T> values,
            JsonSerializerOptions? options = null)
        {
            // values is parallel to propertyNames: slot i receives the value of property i. values
            // must be at least as long as propertyNames, or the assignment below indexes out of
            // range.
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            // Resets every slot to default, so properties absent from the input read as default
            // rather than as the span's earlier contents.
            values.Clear();

            while (reader.Read())
            {
                // End of tuple
                if (reader.TokenType == JsonTokenType.EndObject)
                    return;

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                var name = reader.GetString();
                reader.Read();

                // Gives the first matching position, or -1 for a name not in the list. The name is
                // non-null because the token is a PropertyName.
                var index = propertyNames.IndexOf(name!);

                if (index == -1)
                {
                    reader.Skip();
                    continue;
                }

                // A JSON null value is stored as default(T).
                values[index] = JsonSerializer.Deserialize<T>(ref reader, options)!;
            }

            throw new JsonException();
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteCollection<T>(this Utf8JsonWriter writer,
            IEnumerable<T> enumerable,
            JsonSerializerOptions? options = null)
        {
            writer.WriteCollection(enumerable,
                static (w, v, o) => JsonSerializer.Serialize(w, v, o),
                options);
        }

        /// <summary>
        /// enumerable is walked once. An empty sequence yields [].
        /// </summary>
        public static void WriteCollection<T>(
            this Utf8JsonWriter writer,
            IEnumerable<T> enumerable,
            WriteDelegate<T> innerWrite,
            JsonSerializerOptions? options = null)
        {
            writer.WriteStartArray();

            foreach (var value in enumerable)
                innerWrite(writer, value, options);

            writer.WriteEndArray();
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteCollection<T>(this Utf8JsonWriter writer,
            string propertyName,
            IEnumerable<T> enumerable,
            JsonSerializerOptions? options = null)
        {
            writer.WriteCollection(propertyName, enumerable,
                static (w, v, o) => JsonSerializer.Serialize(w, v, o),
                options);
        }

        /// <summary>
        /// The writer must be inside an object for a property name to be valid here.
        /// </summary>
        public static void WriteCollection<T>(
            this Utf8JsonWriter writer,
            string propertyName,
            IEnumerable<T> enumerable,
            WriteDelegate<T> innerWrite,
            JsonSerializerOptions? options = null)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteCollection(enumerable, innerWrite, options);
        }

        /// <summary>
        /// Both null and "" are omitted, so an empty string written this way comes back as a
        /// missing property when read.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteOptionalString(this Utf8JsonWriter writer,
            string propertyName,
            string? value)
        {
            // ignore empty
            if (string.IsNullOrEmpty(value))
                return;

            writer.WriteString(propertyName, value);
        }

        /// <summary>
        /// Only null is omitted; 0 is still written.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteOptionalNumber(this Utf8JsonWriter writer,
            string propertyName,
            long? value)
        {
            // ignore empty
            if (value is null)
                return;

            writer.WriteNumber(propertyName, value.Value);
        }

        /// <summary>
        /// Only null is omitted; false is still written.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteOptionalBoolean(this Utf8JsonWriter writer,
            string propertyName,
            bool? value)
        {
            // ignore empty
            if (value is null)
                return;

            writer.WriteBoolean(propertyName, value.Value);
        }

        /// <summary>
        /// Writes the name and then whatever JsonSerializer produces for value under options.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteSerialize<T>(this Utf8JsonWriter writer,
            string propertyName,
            T value,
            JsonSerializerOptions? options = null)
        {
            writer.WritePropertyName(propertyName);
            JsonSerializer.Serialize(writer, value, options);
        }


        /// <summary>
        /// Builds an immutable dictionary from one JSON object. Properties whose value deserializes
        /// to null are dropped, so the result holds no null values despite the T? type.
        /// </summary>
        public static IReadOnlyDictionary<string, T?> ReadDictionary<T>(
            this ref Utf8JsonReader reader,
            JsonSerializerOptions? options)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
                throw new JsonException();

            var dict = ImmutableDictionary.CreateBuilder<string, T?>();
            
            while (reader.Read())
            {
                // End of dictionary
                if (reader.TokenType == JsonTokenType.EndObject)
                    return dict.ToImmutable();

                if (reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException();

                var key = reader.GetString();

                if (key is not null)
                {
                    // No Skip is needed here, because Deserialize consumes the whole value, nested
                    // parts included, and leaves the reader on its last token.
                    reader.Read();

                    var value = JsonSerializer.Deserialize<T>(ref reader, options);
                    
                    // For {"a":1,"b":null} only "a" is added.
                    if (value is not null)
                        dict.Add(key, value);
                }
            }

            throw new JsonException();
        }
        

        /// <summary>
        /// Writes one property per pair, in the dictionary's enumeration order. Null values are
        /// serialized too, and ReadDictionary drops them when they are read back.
        /// </summary>
        public static void WriteDictionary<T>(
            this Utf8JsonWriter writer,
            IReadOnlyDictionary<string, T?> dictionary,
            JsonSerializerOptions? options)
        {
            writer.WriteStartObject();

            foreach (var pair in dictionary)
                writer.WriteSerialize(pair.Key, pair.Value, options);

            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Names the object with propertyName, so the writer must already be inside an enclosing
        /// object.
        /// </summary>
        public static void WriteDictionary<T>(
            this Utf8JsonWriter writer,
            string propertyName,
            IReadOnlyDictionary<string, T?> dictionary,
            JsonSerializerOptions? options)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteDictionary(dictionary, options);
        }
    }
}
