/*
 * Immutable record pairing a series key with its text content, compared by value.
 */
namespace Dratanor.Oak.Core.Modification.Contexts.Modules;

public sealed record SeriesItem(SeriesKey Key, Dratanor.Data.Infrastructure.ITextContent Content);
