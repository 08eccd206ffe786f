/*
 * Immutable snapshot of loader operation counts and per-crate exceptions, where each update
 * returns a new copy instead of changing the current one.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Templates;

public sealed record TemplateLoaderState(int OperationsStarted, int OperationsFinished, ImmutableDictionary<ICrateKey, Exception> Errors)
{
    public static TemplateLoaderState Empty => new(0, 0, ImmutableDictionary<ICrateKey, Exception>.Empty);

    public int ErrorCount => Errors.Count;

    public Exception? ErrorForCrate(ICrateKey crateKey)
    {
        // Returns null when no error is recorded for the crate.
        return Errors.TryGetValue(crateKey, out var value) ? value : null;
    }

    /// <summary>
    /// SetItem overwrites, so a second report for the same key replaces the earlier exception and
    /// leaves the counts unchanged.
    /// </summary>
    public TemplateLoaderState Report(ICrateKey key, Exception exception) => this with
    {
        Errors = Errors.SetItem(key, exception)
    };

}
