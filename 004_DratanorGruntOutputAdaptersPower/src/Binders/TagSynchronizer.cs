/*
 * Keeps a per-key cache of the last string seen, shared by reads, writes and notifications. Read
 * and Write both pass through Remember, which subscribes to a key's changes the first time that
 * key is seen. OnTagChanged reports a key on ExternalChange only when the notified value differs
 * from the cache, and then updates the cache. Dispose ends the tag subscriptions before completing
 * ExternalChange.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Reads and writes serialized values in one tag collection. It remembers the last value it read
    /// or wrote under each key and watches those keys, so a change that it did not write itself is
    /// reported on ExternalChange; a value equal to the stored one is not written again.
    /// </summary>
    public sealed class TagSynchronizer : ITagSynchronizer
    {
        private readonly ITagAdapter _tags;
        private readonly ITagSerializer _serializer;
        /// <summary>
        /// Keys are never removed, so each key is subscribed to at most once.
        /// </summary>
        private readonly Dictionary<string, string> _knownValues = new Dictionary<string, string>();
        private readonly Subject<string> _externalChange = new Subject<string>();
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public TagSynchronizer(ITagAdapter tags, ITagSerializer serializer)
        {
            _tags = tags ?? throw new ArgumentNullException(nameof(tags));
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public IObservable<string> ExternalChange => _externalChange;

        public void Dispose()
        {
            _subscriptions.Dispose();
            _externalChange.OnCompleted();
        }

        /// <summary>
        /// Returns null when the version tag is missing, empty or not parseable.
        /// </summary>
        public Version GetSavedVersion() => Version.TryParse(Read(PowerPointTagKeys.Version), out var version) ? version : null;

        public ImmutableArray<T> LoadArray<T>(string tagKey) where T : class, IDataEquatable<T>
        {
            var value = Read(tagKey);
            // A missing or empty tag yields an empty array without calling the serializer.
            return string.IsNullOrEmpty(value) ? ImmutableArray<T>.Empty : _serializer.Deserialize<ImmutableArray<T>>(value);
        }

        public T? LoadNullable<T>(string tagKey) where T : struct
        {
            var value = Read(tagKey);
            // Same rule for value types: a missing tag yields null.
            return string.IsNullOrEmpty(value) ? null : _serializer.Deserialize<T>(value);
        }

        public T Load<T>(string tagKey) where T : class, IDataEquatable<T> => _serializer.Deserialize<T>(Read(tagKey));

        public void Save(string tagKey, string value) => Write(tagKey, value);

        public void Save<T>(string tagKey, ImmutableArray<T> value) where T : class, IDataEquatable<T> =>
            Write(tagKey, _serializer.Serialize(value));

        public void Save<T>(string tagKey, Maybe<T> value) where T : class, IDataEquatable<T> =>
            Write(tagKey, value.HasValue ? _serializer.Serialize(value.Value) : string.Empty);

        public void Save<T>(string tagKey, T value) where T : class, IDataEquatable<T> =>
            Write(tagKey, _serializer.Serialize(value));

        public void Save<T>(string tagKey, T value, Func<T, T, bool> equality)
        {
            var stored = Read(tagKey);
            // Compares decoded values with the caller's equality, so an equal value that would
            // serialize differently is not rewritten; an empty stored tag always goes on to Write.
            if (!string.IsNullOrEmpty(stored) && equality(_serializer.Deserialize<T>(stored), value))
            {
                return;
            }

            Write(tagKey, _serializer.Serialize(value));
        }

        public void Stamp(Version version) => Write(PowerPointTagKeys.Version, version.ToString());

        private string Read(string tagKey)
        {
            // A missing tag reads as empty, so the cache never holds null.
            var value = _tags.GetValue(tagKey) ?? string.Empty;
            Remember(tagKey, value);
            return value;
        }

        private void Write(string tagKey, string value)
        {
            // Example: after reading "a" under a key, writing "a" returns here and the tags are
            // left untouched.
            if (_knownValues.TryGetValue(tagKey, out var known) && known == value)
            {
                return;
            }

            // Remembered before writing, so the change this write causes is not taken for an
            // outside one.
            Remember(tagKey, value);
            _tags.SetValue(tagKey, value);
        }

        private void Remember(string tagKey, string value)
        {
            if (!_knownValues.ContainsKey(tagKey))
            {
                // Null is mapped to empty here as in Read, so both paths cache the same value for
                // a cleared tag.
                _subscriptions.Add(_tags.Observe(tagKey).Subscribe(x => OnTagChanged(tagKey, x ?? string.Empty)));
            }

            _knownValues[tagKey] = value;
        }

        private void OnTagChanged(string tagKey, string value)
        {
            // A value that matches the cache is the echo of this object's own read or write, so it
            // is not reported.
            if (_knownValues.TryGetValue(tagKey, out var known) && known == value)
            {
                return;
            }

            _knownValues[tagKey] = value;
            _externalChange.OnNext(tagKey);
        }
    }
}
