/*
 * Reads and writes typed values under string tag keys, reports the keys of externally changed
 * values through ExternalChange, and stamps or reads back a saved version. Class types must
 * implement IDataEquatable, and structs are loaded as nullable values.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public interface ITagSynchronizer : IDisposable
{
    IObservable<string> ExternalChange { get; }

    Version GetSavedVersion();

    ImmutableArray<T> LoadArray<T>(string tagKey) where T : class, IDataEquatable<T>;
    T? LoadNullable<T>(string tagKey) where T : struct;
    T Load<T>(string tagKey) where T : class, IDataEquatable<T>;

    void Save(string tagKey, string value);
    void Save<T>(string tagKey, ImmutableArray<T> value) where T : class, IDataEquatable<T>;
    void Save<T>(string tagKey, Maybe<T> value) where T : class, IDataEquatable<T>;
    void Save<T>(string tagKey, T value) where T : class, IDataEquatable<T>;
    /// <summary>
    /// This overload is for types without IDataEquatable, so the caller supplies the equality used
    /// to compare values.
    /// </summary>
    void Save<T>(string tagKey, T value, Func<T, T, bool> equality);

    void Stamp(Version version);
}
