namespace Dratanor.Data.Primitives.Json;

/// <summary>
/// Where a JSON data service reads its data from: a file or a URL.
/// </summary>
public interface IJsonImportDefinition : IEquatable<IJsonImportDefinition>
{
}
