/*
 * Passes every tag read and write straight to the adapter given at construction, which must not be
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Office.Tags.Containers
{
    public class TagContainer : TagContainerBase
    {
        private readonly ITagsAdapter _tags;

        public TagContainer(ITagsAdapter tags)
        {
            if (tags == null)
            {
                throw new ArgumentNullException("tags");
            }
            _tags = tags;
        }

        public override IEnumerable<string> Keys { get { return _tags.Keys; } }

        public override byte[] Get(string key)
        {
            return _tags.Get(key);
        }

        public override bool HasTag(string key)
        {
            // Scans the adapter's key sequence, so the cost depends on how that adapter builds
            // Keys.
            return _tags.Keys.Contains(key);
        }

        public override void Set(string key, byte[] bytes)
        {
            _tags.Set(key, bytes);
        }
    }
}
