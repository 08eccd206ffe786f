/*
 * Immutable record pairing a series key with its text content.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public sealed record class SeriesItem(
        SeriesKey Key,
        ITextContent Content);
