/*
 * Defines two JSON import sources, one holding a file path and one a URL string, each with a
 * nested serializer that stores its single member in slot 0.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Json;

public sealed record JsonFileImportDefinition(IFilePath Filepath) : IJsonImportDefinition
{
	/// <summary>
	/// Interface equality matches only the same concrete record type, then uses the record's value
	/// equality.
	/// </summary>
	bool IEquatable<IJsonImportDefinition>.Equals(IJsonImportDefinition? other)
	{
		return other is JsonFileImportDefinition o && Equals(o);
	}

	public sealed class Serializer : CompositeSerializer<JsonFileImportDefinition>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<IFilePath>(0, nameof(Filepath));
		}
	}
}

public sealed record JsonUrlImportDefinition(string Url) : IJsonImportDefinition
{
	bool IEquatable<IJsonImportDefinition>.Equals(IJsonImportDefinition? other)
	{
		return other is JsonUrlImportDefinition o && Equals(o);
	}

	public sealed class Serializer : CompositeSerializer<JsonUrlImportDefinition>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<string>(0, nameof(Url));
		}
	}
}
