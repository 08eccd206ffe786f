/*
 * Raw byte store by key that tag containers read and write.
 */
using System.Collections.Generic;

namespace Dratanor.Office.Tags
{
    public interface ITagsAdapter
    {
        IEnumerable<string> Keys { get; }
        byte[] Get(string key);
        void Set(string key, byte[] data);
    }
}
