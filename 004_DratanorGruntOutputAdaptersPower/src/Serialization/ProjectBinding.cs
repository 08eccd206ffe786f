using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// A representation of a project in the Document Model as related to the Output Adapter.
    /// </summary>
    public sealed class ProjectBinding : IBindingNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectKey">The project key</param>
        /// <param name="pageBindings">The pages within the project that are bound to the Output Adapter</param>
        internal ProjectBinding(ProjectKey projectKey, ImmutableArray<PageBinding> pageBindings)
        {
            // A default ImmutableArray throws when enumerated, so it is refused here instead of
            // failing later in a merge.
            if (pageBindings.IsDefault)
            {
                throw new ArgumentException("Cannot use the default array", nameof(pageBindings));
            }

            ProjectKey = projectKey;
            PageBindings = pageBindings;
        }

        /// <summary>
        /// Bindings to the document's page within one usage context.
        /// </summary>
        internal ImmutableArray<PageBinding> PageBindings { get; }

        /// <summary>
        /// The key of the project.
        /// </summary>
        internal ProjectKey ProjectKey { get; }

        public sealed class Serializer : CompositeSerializer<ProjectBinding>
        {
            protected override void Configure()
            {
                // The deserializer skips this constructor, so the default-array check does not
                // apply to loaded data.
                SkipConstructor = true;
                RegisterMember<ProjectKey>(0, "ProjectKey");
                RegisterMember<ImmutableArray<PageBinding>>(1, "PageBindings");
                // Index 2 is reserved, so member indices must never reuse it.
                RegisterObsolete(2);
            }
        }
    }
}
