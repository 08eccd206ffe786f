/*
 * Names an account together with the library scopes it holds.
 */
using System.Collections.Immutable;

namespace Dratanor.Library.Serializable.Storage.OneDrive;

public sealed record Account(string Name, ImmutableArray<LibraryScope> Scopes);
