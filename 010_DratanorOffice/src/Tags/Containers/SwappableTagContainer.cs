/*
 * Holds tags in a private memory adapter that serves every read, and mirrors each write to an
 * optional second adapter that can be swapped at any time. Attaching an adapter merges both
 * stores, and in-memory values win on shared keys.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Office.Tags.Adapters;

namespace Dratanor.Office.Tags.Containers
{
    public class SwappableTagContainer : TagContainerBase
    {
        private readonly MemoryTagsAdapter _backupTagContainer = new MemoryTagsAdapter();
        private ITagsAdapter _tagsAdapter;

        public override IEnumerable<string> Keys { get { return _backupTagContainer.Keys; } }

        public override byte[] Get(string key)
        {
            return _backupTagContainer.Get(key);
        }

        public override bool HasTag(string key)
        {
            return _backupTagContainer.Keys.Contains(key);
        }

        public void SetAdapter(ITagsAdapter tagsAdapter)
        {
            if (_tagsAdapter == tagsAdapter)
                return;

            _tagsAdapter = tagsAdapter;

            // Passing null only detaches the adapter, and the in-memory tags stay as they are.
            if (_tagsAdapter == null)
                return;

            // Memory entries are pushed first and recorded, so the second loop pulls back only
            // keys the adapter alone held; memory {a} and adapter {a,b} leave both holding
            // memory's a plus b.
            var copied = new HashSet<string>();
            foreach (var key in _backupTagContainer.Keys)
            {
                copied.Add(key);
                _tagsAdapter.Set(key, _backupTagContainer.Get(key));
            }

            foreach (var key in _tagsAdapter.Keys)
                if (!copied.Contains(key))
                    _backupTagContainer.Set(key, _tagsAdapter.Get(key));
        }

        public override void Set(string key, byte[] bytes)
        {
            _backupTagContainer.Set(key, bytes);
            _tagsAdapter?.Set(key, bytes);
        }
    }
}
