/*
 * Wraps a tags object behind the tag adapter contract. Reads, observation and writes are forwarded
 * by key unchanged.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public sealed class SimpleTagAdapter : ITagAdapter
    {
        private readonly ITags _tags;

        public SimpleTagAdapter(ITags tags)
        {
            _tags = tags ?? throw new ArgumentNullException(nameof(tags));
        }

        public string GetValue(string key)
        {
            return _tags.GetValueByName(key);
        }

        public IObservable<string> Observe(string key)
        {
            return _tags.ObserveTag(key);
        }

        public void SetValue(string key, string value)
        {
            // Writes go through Add, so what happens to an existing key depends on the tags
            // implementation.
            _tags.Add(key, value);
        }
    }
}
