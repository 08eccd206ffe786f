/*
 * Converts style preferences, including nested color schemes, to and from JSON objects
 * distinguished by a "type" field. When writing, ConvertColorArray and ConvertColorSchemes build
 * the JSON for colors and schemes; when reading, ConvertToColorArray and ConvertToColorScheme
 * parse them back. Each color is an object with red, green, blue and alpha bytes, in the same
 * order as the tuple. Reading is lenient and turns unknown preference or scheme types into
 * placeholder objects, while writing throws for any preference type it does not handle.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.StylePreferences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

/// <summary>
/// JSON that converts <see cref="IStylePreference"/> implementations.
/// </summary>
[Obsolete( "Use System.Text.Json instead" )]
public sealed class StylePreferenceConverterNS : JsonConverter<IStylePreference>
{
	/// <summary>
	/// Produces one object per tuple and keeps the tuple order; an empty array yields an empty JSON
	/// array.
	/// </summary>
	private static JToken ConvertColorArray( ImmutableArray<(byte, byte, byte, byte)> immutableArray )
	{
		var colorsArray = new JArray();
		foreach( (byte red, byte green, byte blue, byte alpha) in immutableArray )
		{
			colorsArray.Add( new JObject
			{
				{ "red", red },
				{ "green", green },
				{ "blue", blue },
				{ "alpha", alpha }
			} );
		}

		return colorsArray;
	}

	/// <summary>
	/// Schemes other than DiscreteColorScheme are written with only a type of "unknown", so their
	/// key, name and colors are not kept.
	/// </summary>
	private static JToken ConvertColorScheme( IColorScheme colorScheme )
	{
		var schemeObject = new JObject();

		switch( colorScheme )
		{
			case DiscreteColorScheme discreteColorScheme:
				schemeObject.Add( "type", JToken.FromObject( "discrete-colorscheme" ) );
				schemeObject.Add( "key", JToken.FromObject( discreteColorScheme.Key ) );
				schemeObject.Add( "name", JToken.FromObject( discreteColorScheme.Name ) );
				schemeObject.Add( "colors", ConvertColorArray( discreteColorScheme.Colors ) );
				break;
			default:
				schemeObject.Add( "type", JToken.FromObject( "unknown" ) );
				break;
		}

		return schemeObject;
	}

	private static JToken ConvertColorSchemes( ImmutableArray<IColorScheme> schemes )
	{
		var colorSchemesArray = new JArray();
		foreach( IColorScheme scheme in schemes )
		{
			colorSchemesArray.Add( ConvertColorScheme( scheme ) );
		}

		return colorSchemesArray;
	}

	/// <summary>
	/// The tuple order is red, green, blue, alpha, the same order ConvertColorArray unpacks.
	/// </summary>
	private static (byte, byte, byte, byte) ConvertToColorArray( JToken json ) => ( json.Value<byte>( "red" ), json.Value<byte>( "green" ), json.Value<byte>( "blue" ),
		json.Value<byte>( "alpha" ) );

	/// <summary>
	/// Any type other than DiscreteColorScheme.c_type, including a missing one, yields an
	/// UnknownColorScheme instead of throwing.
	/// </summary>
	private static IColorScheme ConvertToColorScheme( JToken json ) => json.Value<string>( "type" ) switch
	{
		DiscreteColorScheme.c_type => new DiscreteColorScheme(
			Guid.ParseExact( json.Value<string>( "key" )!, "D" ),
			json.Value<string>( "name" )!,
			json[ "colors" ]!.Select( rr => ConvertToColorArray( rr ) ).ToImmutableArray()
		),
		_ => new UnknownColorScheme( )
	};

	/// <inheritdoc/>
	public override IStylePreference ReadJson( JsonReader reader, Type objectType, IStylePreference? existingValue, bool hasExistingValue, JsonSerializer serializer )
	{
		var jsonObject = JObject.Load( reader );
		var type = jsonObject.Value<string>( "type" )!;

		// An unrecognized or missing type returns UnknownStylePreference, so a payload that
		// contains an unsupported kind of preference still loads.
		switch( type )
		{
			case ColorSchemeStylePreference.c_type:
				var name = jsonObject.Value<string>( "name" )!;
				Guid? defaultSchemeKey = default;
				// defaultSchemeKey is optional and stays null when absent, which matches WriteJson
				// leaving it out when unset.
				if( jsonObject.TryGetValue( "defaultSchemeKey", out JToken? defaultSchemeKeyToken ) )
				{
					defaultSchemeKey = Guid.ParseExact( defaultSchemeKeyToken.Value<string>()!, "D" );
				}
				var schemes = jsonObject[ "schemes" ]!.Select( rr => ConvertToColorScheme( rr ) ).ToImmutableArray();
				return new ColorSchemeStylePreference( name, schemes, defaultSchemeKey );
			case ColorCollectionStylePreference.c_type:
				string pName = jsonObject.Value<string>( "name" )!;
				var colors = jsonObject[ "colors" ]!.Select( rr => ConvertToColorArray( rr ) ).ToImmutableArray();
				return new ColorCollectionStylePreference( pName, colors );
			case DoubleStylePreference.c_type:
				string doubleName = jsonObject.Value<string>( "name" )!;
				double value = jsonObject.Value<double>( "value" );
				return new DoubleStylePreference( doubleName, value );
			case BoolStylePreference.c_type:
				string boolName = jsonObject.Value<string>( "name" )!;
				var boolValue = jsonObject.Value<bool>( "value" );
				return new BoolStylePreference( boolName, boolValue );
			case ColorStylePreference.c_type:
				string colorName = jsonObject.Value<string>( "name" )!;
				// A single color keeps its channels flat on the preference object instead of
				// nesting them under a "colors" entry.
				byte red = jsonObject.Value<byte>( "red" );
				byte green = jsonObject.Value<byte>( "green" );
				byte blue = jsonObject.Value<byte>( "blue" );
				byte alpha = jsonObject.Value<byte>( "alpha" );

				return new ColorStylePreference( colorName, red, green, blue, alpha );
			default:
				return new UnknownStylePreference();
		}
	}

	/// <inheritdoc/>
	public override void WriteJson( JsonWriter writer, IStylePreference? value, JsonSerializer serializer )
	{
		switch( value )
		{
			case ColorSchemeStylePreference colorSchemeStylePreference:
				// The type string comes from the preference's Type property, so it must equal the
				// c_type constant that ReadJson switches on for the object to read back.
				var colorScheme = new JObject
				{
					{ "type", colorSchemeStylePreference.Type },
					{ "name", colorSchemeStylePreference.Name }
				};
				if( colorSchemeStylePreference.DefaultSchemeKey != null )
				{
					colorScheme.Add( "defaultSchemeKey", JToken.FromObject( colorSchemeStylePreference.DefaultSchemeKey ) );
				}

				colorScheme.Add( "schemes", ConvertColorSchemes( colorSchemeStylePreference.Schemes ) );
				colorScheme.WriteTo( writer );
				break;
			case ColorCollectionStylePreference colorCollectionStylePreference:
				new JObject
				{
					{ "type", colorCollectionStylePreference.Type },
					{ "name", colorCollectionStylePreference.Name },
					{ "colors", ConvertColorArray( colorCollectionStylePreference.Colors ) }
				}.WriteTo( writer );
				break;
			case DoubleStylePreference doublePreference:
				new JObject
				{
					{ "type", doublePreference.Type },
					{ "name", doublePreference.Name },
					{ "value", doublePreference.Value }
				}.WriteTo( writer );
				break;
			case BoolStylePreference boolPreference:
				new JObject
				{
					{ "type", boolPreference.Type },
					{ "name", boolPreference.Name },
					{ "value", boolPreference.Value }
				}.WriteTo( writer );
				break;
			case ColorStylePreference colorPreference:
				new JObject
				{
					{ "type", colorPreference.Type },
					{ "name", colorPreference.Name },
					{ "red", colorPreference.Red },
					{ "green", colorPreference.Green },
					{ "blue", colorPreference.Blue },
					{ "alpha", colorPreference.Alpha }
				}.WriteTo( writer );
				break;
			default:
				// Null values and any implementation not listed above throw here. ReadJson behaves
				// differently and returns a placeholder for an unknown type.
				throw new NotSupportedException( $"Unknown style preference {value?.Type} - no converter type specified." );
		}
	}
}
