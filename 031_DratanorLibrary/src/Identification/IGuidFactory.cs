using System;

namespace Dratanor.Library.Identification;
/// <summary>
/// Factory for generating GUID.
/// </summary>
public interface IGuidFactory
{
	/// <summary>
	/// Exists so tests can replace Guid.NewGuid with predictable values.
	/// </summary>
	Guid NewGuid();
}
