/*
 * Gets, sets and observes string values by key, with Observe returning a stream per key.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface ITagAdapter
    {
        string GetValue(string key);
        IObservable<string> Observe(string key);
        void SetValue(string key, string value);
    }
}
