using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Builds a synchronizer over one tag collection; values longer than one tag may hold are split
    /// over numbered tags.
    /// </summary>
    public sealed class TagSynchronizerFactory : ITagSynchronizerFactory
    {
        /// <summary>
        /// The longest value written to one tag.
        /// </summary>
        private const int c_maxTagValueLength = short.MaxValue;

        private readonly ITagSerializer _serializer;

        public TagSynchronizerFactory(ITagSerializer serializer)
        {
            _serializer = serializer;
        }

        public ITagSynchronizer Create(ITags tags) =>
            new TagSynchronizer(new ChunkedTagAdapter(new SimpleTagAdapter(tags), c_maxTagValueLength), _serializer);
    }
}
